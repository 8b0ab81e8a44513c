/*
 * Runs the splash for a returning player and builds the login panel's register form on it, then
 * submits that form twice against a TestServer. The first submission has an e-mail without @ and
 * must be refused with a toast while the loader stays off. The second goes to site/signup as a
 * URL-encoded form. Its success reply's token must end up under auth_token, and MainScene must
 * load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// The sign-up page (SignUpPageController) on the splash's login panel, which a returning player
/// with no token meets: registering with an e-mail.
[Collection("engine")]
public class SignUpTests
{
    [Fact]
    public void RegisteringWithAnEmailSignsUpStoresTheServersTokenAndLoadsMainScene()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // can_proceed true is the gate answer that lets the splash go on past the server
            // check.
            server.replies["site/index"] = "{\"can_proceed\":true}";
            server.replies["site/signup"] = "{\"status\":\"success\",\"token\":\"server-token\",\"is_registered_user\":false}";
            // Marks the tutorial as finished, so the splash treats the player as returning rather
            // than starting the first-launch path.
            PlayerPrefs.SetInt("is_ftue_ended", 1);
            OnBoardingController on_boarding = Scenes.buildSplash();
            // The login panel's register form.
            Transform register_panel = on_boarding.login_transform;
            foreach (string field in new string[] { "EmailId", "Password", "UserName" })
            {
                Scenes.add<InputField>(register_panel, field);
            }
            foreach (string button in new string[] { "FacebookLogin", "RegisterUser", "PhoneNumber", "GooglePlay", "GooglePlus", "Guest" })
            {
                Scenes.add<Button>(register_panel, button);
            }
            // register_panel is assigned right after AddComponent, before the next frame runs.
            register_panel.gameObject.AddComponent<SignUpPageController>().register_panel = register_panel;
            Text toast = on_boarding.toast_panel.Find("Toast/Text").GetComponent<Text>();

            // No Play Games player: the page shows once the splash bar is full.
            Assert.True(Host.RunUntil(() => !on_boarding.splash_screen.gameObject.activeSelf, 60 * 20));
            register_panel.Find("EmailId").GetComponent<InputField>().text = "asha-at-example";
            register_panel.Find("Password").GetComponent<InputField>().text = "secret1";
            register_panel.Find("UserName").GetComponent<InputField>().text = "Asha Rao";
            register_panel.Find("RegisterUser").GetComponent<Button>().onClick.Invoke();
            // Contains rather than Equals, since the toast text may hold more than this message.
            Assert.True(Host.RunUntil(() => toast.text.Contains("The email address is badly formatted."), 600));
            // The loader never came on, so the badly formatted address was rejected without a
            // signup request.
            Assert.False(on_boarding.loader_instance.gameObject.activeSelf);

            register_panel.Find("EmailId").GetComponent<InputField>().text = "asha@example.com";
            register_panel.Find("RegisterUser").GetComponent<Button>().onClick.Invoke();
            // The same form is resubmitted with only the e-mail changed; password and name keep
            // their values.
            Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 60 * 20));

            // Exactly one signup POST shows that the first, refused attempt sent nothing.
            Assert.Single(server.requests, request => request.StartsWith("POST site/signup"));
            // The body is URL-encoded: @ becomes %40 and the space %20. id_token is 32 lowercase
            // hex characters whose value the test does not fix, and the trailing & lets more
            // fields follow the password.
            Assert.Matches("^id_token=[0-9a-f]{32}&email_id=asha%40example.com&user_name=Asha%20Rao&phone_number=&password=secret1&", server.bodies["site/signup"]);
            // The token stored is the one from the signup reply.
            Assert.Equal("server-token", PlayerPrefs.GetString("auth_token", ""));
        }
    }
}
