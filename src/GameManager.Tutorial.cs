using UnityEngine;

/// <summary>
/// GameManager, the tutorial: the overlay on tutorial_canvas (TutorialController) and the
/// tutorial steps reported to the server.
/// </summary>
public partial class GameManager
{
    /// <summary>
    /// A character's message. The HUD takes no taps until the step ends (TutorialController
    /// unblocks it).
    /// </summary>
    public void renderTutorial(TutorialData tutorial_data)
    {
        blockUnblockHudActions(true);
        tutorial_canvas.GetComponent<TutorialController>().renderCharacterTutorial(tutorial_data);
    }

    /// <summary>
    /// A hand pointing at a copy of hand_pointer_data.pointer_panel.
    /// </summary>
    public void renderTutorial(HandPointerData hand_pointer_data)
    {
        blockUnblockHudActions(true);
        tutorial_canvas.GetComponent<TutorialController>().renderHandPointer(hand_pointer_data);
    }

    /// <summary>
    /// A hand pointing at a building of the dashboard map; the map holds still until the pointer
    /// is tapped (the map's own listener unblocks it).
    /// </summary>
    public void renderDashboardTutorial(HandPointerData hand_pointer_data)
    {
        blockMapActions(true);
        renderTutorial(hand_pointer_data);
    }

    /// <summary>
    /// Tells the server (users/markFtueStep) and the analytics which tutorial step the player has
    /// done; the step is the rank in FtueStepsData.
    /// </summary>
    public void markCurrentFtueStep(int ftue_step)
    {
        string ftue_type = new FtueStepsData().rank_and_type_mapping[ftue_step];
        firebaseTracker("ftue", ftue_type);
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("ftue_step", ftue_step);
        request_data.addField("type", ftue_type);
        StartCoroutine(callURL(ApiHelper.markFtueStep(), request_data));
    }
}
