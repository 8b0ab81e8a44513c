/*
 * Runs the chat page against two local servers: a WebSocketSharp room for the socket and a
 * TestServer for the HTTP calls, reached by swapping ChatServer's socket base URL and the chat
 * host's web redirect. The page is built hidden under the dashboard, the test waits for the user's
 * city, then shows the page and checks its bubbles after the history loads, after a send the room
 * echoes back, after a message the room pushes, and after hiding and showing the page again. The
 * socket base URL is static, so it is put back in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

/// The chat page of the player's city room: its history from the chat API, and its messages over the
/// room's socket (a room on this machine).
[Collection("engine")]
public class ChatTests
{
    /// <summary>
    /// The chat room: keeps each frame it gets, and gives a chat message an id and sends it to the room.
    /// </summary>
    public class ChatRoom : WebSocketBehavior
    {
        /// <summary>
        /// Static so the test can read what the per-connection service instances received; nothing
        /// here empties it, so Last() after a send is the newest frame.
        /// </summary>
        public static readonly ConcurrentQueue<string> frames = new ConcurrentQueue<string>();

        protected override void OnMessage(MessageEventArgs e)
        {
            frames.Enqueue(e.Data);
            JObject frame = JObject.Parse(e.Data);
            // Frames without a room are only recorded, not broadcast.
            if (!string.IsNullOrEmpty((string)frame["room"]))
            {
                // The id is "m" plus the number of frames received so far, room-less ones
                // included; e.g. the first frame gives m1.
                frame["_id"] = "m" + frames.Count;
                Sessions.Broadcast(frame.ToString());
            }
        }
    }

    /// <summary>
    /// The bubbles' texts in order, each as "own:" or "other:" after the side it shows.
    /// </summary>
    static string[] bubbles(Transform page)
    {
        // Only active bubbles count; the four built in the test start inactive. A bubble is own
        // when its OwnUser child is active.
        return page.Find("ChatBubbleContainer/ViewPort/Content").Cast<Transform>()
            .Where(bubble => bubble.gameObject.activeSelf)
            .Select(bubble => bubble.Find("OwnUser").gameObject.activeSelf
                ? "own:" + bubble.Find("OwnUser/Text").GetComponent<Text>().text
                : "other:" + bubble.Find("OtherUser/Text").GetComponent<Text>().text)
            .ToArray();
    }

    /// <summary>
    /// Runs frames until done, giving the socket's thread time between them.
    /// </summary>
    static bool runUntil(Func<bool> done)
    {
        // The sleep sits inside the condition, so it runs once for each check Host.RunUntil makes,
        // before done is tested.
        return Host.RunUntil(() => { Thread.Sleep(1); return done(); }, 5000);
    }

    [Fact]
    public void TheCityRoomShowsItsHistoryAndTheMessagesSentAndReceivedAsOwnOrOthers()
    {
        Host.Reset();
        // Port 0 lets the system pick a free port; the listener is stopped straight away so the
        // WebSocket server can bind that port.
        TcpListener free_port = new TcpListener(IPAddress.Loopback, 0);
        free_port.Start();
        string room_address = "ws://127.0.0.1:" + ((IPEndPoint)free_port.LocalEndpoint).Port;
        free_port.Stop();
        WebSocketServer room = new WebSocketServer(room_address);
        room.AddWebSocketService<ChatRoom>("/mumbai");
        room.Start();
        // Saved so finally can put the static base URL back for other tests.
        string socket_base_url = ChatServer.chat_socket_base_url;
        ChatServer.chat_socket_base_url = room_address + "/";
        try
        {
            using (TestServer server = new TestServer())
            {
                string redirect = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");
                string address = redirect.Split(',')[0].Split('=')[1];
                Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", redirect.Replace("chat.game.example=http://127.0.0.1:9", "chat.game.example=" + address));
                // DASHBOARD is JSON left unclosed so current_user_data can be added; city mumbai
                // is what makes the page use the /mumbai room and messages/mumbai.
                server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + ",\"current_user_data\":{\"user_id\":\"u1\",\"city_name\":\"mumbai\"}}";
                server.replies["messages/mumbai"] = "{\"messages\":[{\"_id\":\"h1\",\"user\":{\"id\":\"u1\"},\"message\":{\"value\":\"Morning all\"}},"
                    + "{\"_id\":\"h2\",\"user\":{\"id\":\"u2\"},\"message\":{\"value\":\"Ready for the derby?\"}}]}";
                GameManager game_manager = DashboardTests.dashboard();
                // The chat page as the scene holds it, hidden; it starts when shown.
                Transform page = Scenes.node(game_manager.page_layout, "ChatPanel");
                page.gameObject.SetActive(false);
                page.gameObject.AddComponent<ChatController>();
                Scenes.add<Button>(page, "Send");
                InputField input = Scenes.add<InputField>(page, "InputField");
                // Four bubble nodes, each with both an own and an other text, all starting hidden.
                for (int i = 0; i < 4; i++)
                {
                    Transform bubble = Scenes.node(page, "ChatBubbleContainer/ViewPort/Content/Bubble" + i);
                    bubble.gameObject.AddComponent<BubbleController>();
                    Scenes.add<Text>(bubble, "OwnUser/Text");
                    Scenes.add<Text>(bubble, "OtherUser/Text");
                    bubble.gameObject.SetActive(false);
                }
                // 60 * 10 is the limit handed to Host.RunUntil; the city must be known before the
                // page is shown.
                Assert.True(Host.RunUntil(() => game_manager.current_user_data.city_name == "mumbai", 60 * 10));

                page.gameObject.SetActive(true);

                // The two history messages: h1 is from u1, the current user, so it shows as own.
                Assert.True(runUntil(() => bubbles(page).Length == 2));
                Assert.Equal(new[] { "own:Morning all", "other:Ready for the derby?" }, bubbles(page));
                input.text = "Toss at six";
                page.Find("Send").GetComponent<Button>().onClick.Invoke();
                Assert.True(runUntil(() => bubbles(page).Length == 3));
                // The last frame the room got is the page's send, with the room path, the user's
                // id and the typed text.
                JObject sent = JObject.Parse(ChatRoom.frames.Last());
                Assert.Equal("/mumbai", (string)sent["room"]);
                Assert.Equal("u1", (string)sent["user"]["id"]);
                Assert.Equal("Toss at six", (string)sent["message"]["value"]);
                Assert.Equal(new[] { "own:Morning all", "other:Ready for the derby?", "own:Toss at six" }, bubbles(page));
                // Sent straight from the server as user u2, so it skips ChatRoom.OnMessage and
                // must show as other.
                room.WebSocketServices["/mumbai"].Sessions.Broadcast("{\"_id\":\"m9\",\"user\":{\"id\":\"u2\"},\"message\":{\"value\":\"Good luck\"}}");
                Assert.True(runUntil(() => bubbles(page).Length == 4));
                Assert.Equal(new[] { "own:Morning all", "other:Ready for the derby?", "own:Toss at six", "other:Good luck" }, bubbles(page));
                // Hidden and shown again, the page keeps its one socket and draws the history once.
                page.gameObject.SetActive(false);
                page.gameObject.SetActive(true);
                // After showing the page again the history's last message ends the list again,
                // before any new message comes in.
                Assert.True(runUntil(() => bubbles(page).Last() == "other:Ready for the derby?"));
                room.WebSocketServices["/mumbai"].Sessions.Broadcast("{\"_id\":\"m10\",\"user\":{\"id\":\"u2\"},\"message\":{\"value\":\"Full house\"}}");
                Assert.True(runUntil(() => bubbles(page).Last() == "other:Full house"));
                foreach (string text in new[] { "own:Morning all", "other:Ready for the derby?", "other:Full house" })
                {
                    // Assert.Single with a value checks that text appears exactly once, so neither
                    // the history nor the pushed message was drawn twice.
                    Assert.Single(bubbles(page), text);
                }
            }
        }
        finally
        {
            // Runs even when an assert fails; the room is stopped after the URL is put back.
            ChatServer.chat_socket_base_url = socket_base_url;
            room.Stop();
        }
    }
}
