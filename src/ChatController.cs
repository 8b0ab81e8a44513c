/*
 * Shows a city chat room by combining a history fetch over HTTP with live messages from a
 * ChatServer socket. OnEnable fetches the history, and getPreviousMessages opens the socket if
 * none is open and wires the Send button. Live messages arrive through displayData and are
 * buffered in stacked_messages until the history has been drawn, so history is drawn first and
 * later messages follow it. Bubbles are never created: each message reuses the children already
 * under the content object, shifting their text toward the first child.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;


#pragma warning disable 649

public class ChatController : BaseController
{
    /// <summary>
    /// Base for both the /channel subscribe request and the /messages history request, with the
    /// channel name appended.
    /// </summary>
    private string chat_api_base_url = "https://chat.game.example/api";
    private ChatServer server;
    /// <summary>
    /// Room the Send button posts to and the channel previousMessages fetches; OnEnable replaces
    /// the default with the user's city name.
    /// </summary>
    private string room_name = "global";
    private ChatOldData old_messages;
    const int chat_limit = 20;
    private int chat_message_count = 0;
    /// <summary>
    /// Becomes true once renderStackedMessages has drawn the history. Until then displayData only
    /// buffers incoming messages.
    /// </summary>
    private bool old_messages_rendered = false;
    private int count = 0;
    /// <summary>
    /// Null until the first message is buffered; after the history renders it holds the merged
    /// history-plus-buffer list.
    /// </summary>
    private List<ChatResponseData> stacked_messages = null;

    void OnEnable()
    {
        // Every socket message for this view is routed through displayData, which decides whether
        // to draw it or buffer it.
        Action<ChatResponseData> callback = delegate (ChatResponseData incoming_message)
            {
                displayData(incoming_message);
            };

        room_name = GameManager.instance.current_user_data.city_name;

        // The history fetch also starts the socket, so enabling the object is enough to go live
        // without calling subscribeChatChannel.
        StartCoroutine(getPreviousMessages(GameManager.instance.current_user_data.city_name, callback));
    }

    void displayData(ChatResponseData incoming_message)
    {

        Debug.Log("incoming_message" + incoming_message.message);
        // The socket library raises OnMessage off Unity's main thread, so the UI work is queued on
        // ExecuteOnMainThread.RunOnMainThread instead of running here.
        ExecuteOnMainThread.RunOnMainThread.Enqueue(() =>
        {
              Debug.Log("came _ ere");
        if (old_messages_rendered)
        {
                Debug.Log("came xcxc_ ere");
            instantiateChatBubble(incoming_message.message.value,incoming_message._id,incoming_message.user.id ==GameManager.instance.current_user_data.user_id);
        }
        else
        {
                 Debug.Log("came xcxc_ cvvvere");
            // The list is created lazily on the first buffered message.
            if (stacked_messages != null)
            {
                stacked_messages.Add(incoming_message);
            }
            else
            {
                stacked_messages = new List<ChatResponseData>();
                stacked_messages.Add(incoming_message);
            }
        }
        });
    }
    /// <summary>
    /// Alternative entry point that registers the user on the channel over HTTP before opening the
    /// socket.
    /// </summary>
    public void subscribeChatChannel(string channel_name = "global", System.Action<ChatResponseData> on_message_received_callback = null)
    {
        StartCoroutine(subscribeToChannel(channel_name, on_message_received_callback));
    }
    IEnumerator subscribeToChannel(string channel_name, System.Action<ChatResponseData> on_message_received_callback)
    {
        RequestDataModel request_data_model = new RequestDataModel();
        request_data_model.addField("user", GameManager.instance.current_user_data.user_id);

        Debug.Log(chat_api_base_url + "/channel/" + channel_name);
        UnityWebRequest www = UnityWebRequest.Put(chat_api_base_url + "/channel/" + channel_name, request_data_model.getRequestData());
        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        if (www.error != null)
        {
            Debug.Log(www.error);
            GameManager.instance.showToast("Not able to  to chat");
        }
        else
        {

            Debug.Log(www.downloadHandler.text);
            ChatSubcribeResponseData response_data_model = ChatSubcribeResponseData.createFromJSON(www.downloadHandler.text);
            // The status comparison ignores case, so "Success" and "SUCCESS" also count.
            if (response_data_model.status.ToLower() == "success")
            {
                server = new ChatServer();
                server.startServer(channel_name, on_message_received_callback);
                server.joinRoom(channel_name);
                // After joining, the history is fetched for room_name rather than channel_name,
                // with no callback; the server opened just above is already open, so that fetch
                // reuses it.
                previousMessages();
                Debug.Log("okaay5555");
                renderInput();
            }
            else
            {
                GameManager.instance.showToast("Not able to subscribe to chat");
            }
        }
    }
    IEnumerator getPreviousMessages(string channel_name, System.Action<ChatResponseData> on_message_received_callback = null)
    {
        RequestDataModel request_data_model = new RequestDataModel();
        request_data_model.addField("user", GameManager.instance.current_user_data.user_id);

        UnityWebRequest www = UnityWebRequest.Put(chat_api_base_url + "/messages/" + channel_name, request_data_model.getRequestData());
        Debug.Log(chat_api_base_url + "/messages/" + channel_name);

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        // On failure nothing is rendered and old_messages_rendered stays false, so live messages
        // keep buffering.
        if (www.error != null)
        {
            Debug.Log(www.error);

        }
        else
        {
            // The socket starts before the history is parsed, unless one is still open. Anything
            // it delivers before renderPreviousMessages sets the flag goes to stacked_messages.
            if (server == null || !server.isOpen())
            {
                server = new ChatServer();
                server.startServer(channel_name, on_message_received_callback);
                Debug.Log("channel_name" + channel_name);
                server.joinRoom(channel_name);
            }
            // The button is wired before parsing so sending works even while history is being
            // drawn.
            renderInput();
            Debug.Log(www.downloadHandler.text);
            old_messages = ChatOldData.createFromJSON(www.downloadHandler.text);
            renderPreviousMessages();
        }
    }

    /// <summary>
    /// Copies the history into a fresh list so the buffered messages can be appended without
    /// changing old_messages.
    /// </summary>
    void renderPreviousMessages()
    {
        List<ChatResponseData> new_message_data = new List<ChatResponseData>();

        foreach (ChatResponseData message_data in old_messages.messages)
        {

            new_message_data.Add(message_data);
        }



        renderStackedMessages(new_message_data);
    }
    void renderStackedMessages(List<ChatResponseData> old_message_data)
    {
        // Buffered messages are appended only on the first render; once the flag is set they have
        // already been drawn. Example: 3 history messages and 2 buffered give 5 bubbles, history
        // first.
        if (stacked_messages != null && !old_messages_rendered)
        {
            old_message_data.AddRange(stacked_messages);

        }
        // From here stacked_messages holds every message drawn in this pass.
        stacked_messages = old_message_data;
        foreach (ChatResponseData message_data in stacked_messages)
        {


            instantiateChatBubble(message_data.message.value, message_data._id, message_data.user.id == GameManager.instance.current_user_data.user_id);
        }

        old_messages_rendered = true;
    }
    void previousMessages()
    {
        StartCoroutine(getPreviousMessages(room_name));
    }
    void renderInput()
    {
        // Listeners are cleared first because both the subscribe path and the history path call
        // this; without it a click would send the message once per call.
        transform.Find("Send").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Send").GetComponent<Button>().onClick.AddListener(() =>
      {

          string message = transform.Find("InputField").GetComponent<InputField>().text;
          Debug.Log(message);
          // Sends to room_name, not to the channel passed to the coroutines; the input field's
          // text is sent as it is, including an empty string.
          server.sendData(message, room_name);
      });
    }
    /// <summary>
    /// is_user is true when the message's sender id equals the current user's id.
    /// </summary>
    void instantiateChatBubble(string message, string chat_id, bool is_user = false)
    {

        Debug.Log("count" + count);
        Transform bubbleContainer = transform.Find("ChatBubbleContainer/ViewPort/Content");

        Transform new_bubble = null;

        new_bubble = shiftAndGetNext();

        setChatData(new_bubble, message, chat_id, is_user);

        this.count++;
    }

    void setChatData(Transform bubble, string message, string chat_id, bool is_user)
    {


        bubble.GetComponent<BubbleController>().message = message;
        bubble.GetComponent<BubbleController>().is_user = is_user;
        bubble.GetComponent<BubbleController>()._id = chat_id;
        bubble.GetComponent<BubbleController>().renderData();
        bubble.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each child from the second on copies its bubble data into the child before it, moving every
    /// message up one slot; the last child is returned to receive the new message. Example:
    /// children A, B, C holding x, y, z end as A=y, B=z, and C is returned. With one child it is
    /// returned as is; with none the result is null.
    /// </summary>
    Transform shiftAndGetNext()
    {
        Transform bubbleContainer = transform.Find("ChatBubbleContainer/ViewPort/Content");
        Transform previous = null;
        foreach (Transform bubble in bubbleContainer)
        {

            if (previous == null)
            {
                previous = bubble;
                continue;
            }

            string message = bubble.GetComponent<BubbleController>().message;
            bool is_user = bubble.GetComponent<BubbleController>().is_user;
            string chat_id = bubble.GetComponent<BubbleController>()._id;
            // A child with an empty message is not copied, so the slot before it keeps its current
            // text.
            if (message != "")
                setChatData(previous, message, chat_id, is_user);
            previous = bubble;
        }
        return previous;
    }




}
