/*
 * Holds one socket connection to the chat service for a single channel. startServer must be called
 * before joinRoom or sendData, since both write to the socket it creates. Incoming frames are
 * parsed into ChatResponseData and handed to the caller's callback. Outgoing frames carry the
 * current user, team and auth token, serialized with JsonUtility.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;


using WebSocketSharp;

#pragma warning disable 649

public class ChatServer : MonoBehaviour
{
    public static string chat_socket_base_url = "wss://chat.game.example/";
    private WebSocket ws;
    private Action<ChatResponseData> callback;
    /// <summary>
    /// The socket URL is the base URL with the channel name appended. Connect is called only after
    /// the handler is attached, so frames that arrive right after connecting are handled.
    /// </summary>
    public void startServer(string channel_name, System.Action<ChatResponseData> callback)
    {
        Debug.Log(chat_socket_base_url + channel_name);
        ws = new WebSocket(chat_socket_base_url + channel_name);
        ws.OnMessage += (sender, e) =>
        {
            Debug.Log("Laputa says: " + e.Data);
            ChatResponseData chatResponseData = ChatResponseData.createFromJSON(e.Data);
            // The callback argument of startServer is the one called, not the callback field.
            callback(chatResponseData);

        };

        ws.Connect();

    }
    public bool isOpen()
    {
        // False before startServer as well as when the connection is not open.
        return ws != null && ws.ReadyState == WebSocketState.Open;
    }
    public void joinRoom(string channel_name)
    {
        ChatResponseData send = new ChatResponseData();
        send.user.id = GameManager.instance.current_user_data.user_id;
        send.user.name = GameManager.instance.current_user_data.user_name;
        send.team.id = GameManager.instance.current_user_data.team_id;
        send.team.name = GameManager.instance.current_user_data.team_name;
        send.message.type = "Text";
        send.message.value = "test";
        // A join frame is marked by the join field ("/" plus the channel); its message text is a
        // fixed placeholder.
        send.join = "/" + channel_name;
        send.user.auth_token = GameManager.instance.getExistingAuthToken();
        
        ws.Send(JsonUtility.ToJson(send));

    }
    public void sendData(string message, string room)
    {
        ChatResponseData send = new ChatResponseData();
        send.user.id = GameManager.instance.current_user_data.user_id;
        send.user.name = GameManager.instance.current_user_data.user_name;
        send.team.id = GameManager.instance.current_user_data.team_id;
        send.team.name = GameManager.instance.current_user_data.team_name;
        send.message.type = "Text";
        send.message.value = message;
        // A chat frame fills room instead of join, which is how it differs from the join frame.
        send.room = "/"+room;
        send.user.auth_token = GameManager.instance.getExistingAuthToken();
        
        ws.Send(JsonUtility.ToJson(send));
    }
}
