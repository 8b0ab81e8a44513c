/*
 * Fills the pop-over's "MessageText" label with the configured message or a random pick from the
 * messages array, then sets parent_transform to this object's transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipController : PopOver {
    [Multiline]
    public string message_text;
    public string[] messages;

    protected override void onPopOverInit() {
        if (pop_over_transform != null) {
            if (message_text != null && message_text != "") {
                pop_over_transform.Find("MessageText").GetComponent<Text>().text = message_text;
            }
            // This runs after the single-message branch, so a random entry from messages replaces
            // message_text when both are set.
            if (messages != null && messages.Length > 0) {
                pop_over_transform.Find("MessageText").GetComponent<Text>().text = messages[AppHelper.getRandomIntFrom(0, messages.Length)];
            }
        }
        parent_transform = transform;
    }
}
