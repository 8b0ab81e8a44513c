// Plain stand-in for the Firebase Unity SDK's sign-in (Firebase.Auth): no sign-in service is rebuilt.
// Every sign-in returns a real Task that ends faulted with a FirebaseException ("sign-in is not
// available here"), so the game's own error paths run, and nobody is signed in. Only a test may set
// FirebaseAuth.test_user (nothing in the game sets it): the default auth's CurrentUser is then that
// user and sign-ins complete with it. Host.onReset clears the hook and the auth objects.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public enum AuthError
    {
        None = 0,
        Failure = 1
    }

    public interface UserInfoInterface
    {
        string DisplayName { get; }

        string Email { get; }

        string UserId { get; }
    }

    public sealed class FirebaseUser : UserInfoInterface
    {
        string token;

        /// For a test's own user; the SDK makes users itself.
        public FirebaseUser(string user_id, string display_name, string email, string token)
        {
            UserId = user_id;
            DisplayName = display_name;
            Email = email;
            this.token = token;
        }

        public string DisplayName { get; private set; }

        public string Email { get; private set; }

        public string UserId { get; private set; }

        public Task<string> TokenAsync(bool forceRefresh)
        {
            return Task.FromResult(token);
        }
    }

    public sealed class SignInResult
    {
    }

    public class Credential
    {
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential();
        }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential();
        }
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential();
        }
    }

    public sealed class ForceResendingToken
    {
    }

    public sealed class PhoneAuthProvider
    {
        public delegate void VerificationCompleted(Credential credential);

        public delegate void VerificationFailed(string error);

        public delegate void CodeSent(string verificationId, ForceResendingToken forceResendingToken);

        public delegate void CodeAutoRetrievalTimeOut(string verificationId);

        public static PhoneAuthProvider GetInstance(FirebaseAuth auth)
        {
            return new PhoneAuthProvider();
        }

        public Credential GetCredential(string verificationId, string verificationCode)
        {
            return new Credential();
        }

        /// No SMS can be sent here: verification fails at once.
        public void VerifyPhoneNumber(string phoneNumber, uint autoVerifyTimeOutMs, ForceResendingToken forceReSendingToken, VerificationCompleted verificationCompleted, VerificationFailed verificationFailed, CodeSent codeSent, CodeAutoRetrievalTimeOut codeAutoRetrievalTimeOut)
        {
            verificationFailed("phone sign-in is not available here");
        }
    }

    public sealed class FirebaseAuth
    {
        /// Test-only: the user signed in on the default auth. Nothing in the game sets it.
        public static FirebaseUser test_user;

        static Dictionary<string, FirebaseAuth> auths = new Dictionary<string, FirebaseAuth>();

        static FirebaseAuth()
        {
            Host.onReset += () => {
                test_user = null;
                lock (auths)
                {
                    auths.Clear();
                }
            };
        }

        FirebaseAuth(FirebaseApp app)
        {
            App = app;
        }

        public event EventHandler StateChanged;

        public event EventHandler IdTokenChanged;

        public static FirebaseAuth DefaultInstance
        {
            get { return GetAuth(FirebaseApp.default_app); }
        }

        /// The game calls this from task continuations too, which run off the main thread.
        public static FirebaseAuth GetAuth(FirebaseApp app)
        {
            lock (auths)
            {
                FirebaseAuth auth;
                if (!auths.TryGetValue(app.Name, out auth))
                {
                    auth = new FirebaseAuth(app);
                    auths[app.Name] = auth;
                }
                return auth;
            }
        }

        public FirebaseApp App { get; private set; }

        public FirebaseUser CurrentUser
        {
            get { return App == FirebaseApp.default_app ? test_user : null; }
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return signIn(CurrentUser);
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return signIn(CurrentUser);
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return signIn(CurrentUser);
        }

        public Task<SignInResult> SignInAndRetrieveDataWithCredentialAsync(Credential credential)
        {
            return signIn(new SignInResult());
        }

        /// Completes with the result when a test has signed a user in, otherwise faults.
        Task<T> signIn<T>(T result)
        {
            TaskCompletionSource<T> source = new TaskCompletionSource<T>();
            if (CurrentUser != null)
            {
                source.SetResult(result);
            }
            else
            {
                source.SetException(new FirebaseException((int)AuthError.Failure, "sign-in is not available here"));
            }
            return source.Task;
        }
    }
}
