using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The queue of in-level tutorial steps, shown one at a time on its TutorialShroudGrid.
/// LevelSetupCommand queues the steps; the shroud (a tap, the NEXT button) and the turn commands
/// move on by hiding the current step and showing the next one.
/// </summary>
public class TutorialView : MonoBehaviour
{
    public TutorialShroudGrid tutorialShroudGrid;

    private Queue<TutorialData> tutorialDataQueue = new Queue<TutorialData>();
    private TutorialData currentTutorialData;

    void Awake()
    {
        tutorialShroudGrid.tutorialView = this;
    }

    /// <summary>
    /// Steps are added behind any still waiting; an empty list adds nothing.
    /// </summary>
    public void addTutorial(List<TutorialData> dataList)
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            tutorialDataQueue.Enqueue(dataList[i]);
        }
    }

    /// <summary>
    /// True while steps wait to be shown; the step on screen does not count.
    /// </summary>
    public bool hasTutorial()
    {
        return tutorialDataQueue.Count > 0;
    }

    /// <summary>
    /// Takes the next step and lays it out on the shroud: holes, hint, arrow and button. Does
    /// nothing when no step is waiting.
    /// </summary>
    public void showTutorial()
    {
        if (tutorialDataQueue.Count == 0)
        {
            return;
        }

        currentTutorialData = tutorialDataQueue.Dequeue();
        tutorialShroudGrid.gameObject.SetActive(true);
        tutorialShroudGrid.ResetCenterInRect();
        for (int i = 0; i < currentTutorialData.centerRects.Count; i++)
        {
            tutorialShroudGrid.AddCenterInRect(currentTutorialData.centerRects[i]);
        }
        tutorialShroudGrid.UpdateHighlights(currentTutorialData.holeSize);
        tutorialShroudGrid.SetHintPosition(currentTutorialData.hintPos);
        tutorialShroudGrid.SetArrowPosition(currentTutorialData.arrowPos);
        tutorialShroudGrid.SetText(currentTutorialData.txtHint);
        tutorialShroudGrid.SetButtonText(currentTutorialData.txtButton);
        // Only a tap-the-screen step catches taps on the shroud itself (TutorialShroudGrid.OnPointerUp
        // moves on); the other steps let the touch through to the board and the turn commands
        // decide.
        tutorialShroudGrid.image.raycastTarget = currentTutorialData.actionType == TutorialActionType.TAP_SCREEN;
    }

    /// <summary>
    /// Ends the step on screen: the shroud goes off and the step's callback runs. Skipping
    /// (resetData) does not run it.
    /// </summary>
    public void hideTutorial()
    {
        TutorialData finishedTutorialData = currentTutorialData;
        currentTutorialData = null;
        tutorialShroudGrid.gameObject.SetActive(false);
        if (finishedTutorialData != null && finishedTutorialData.callBack != null)
        {
            finishedTutorialData.callBack();
        }
    }

    /// <summary>
    /// Null when no step is on screen.
    /// </summary>
    public TutorialData getCurrentTutorialData()
    {
        return currentTutorialData;
    }

    /// <summary>
    /// Drops the step on screen and every waiting one.
    /// </summary>
    public void resetData()
    {
        currentTutorialData = null;
        tutorialDataQueue.Clear();
    }

    /// <summary>
    /// Called by the shroud when it hides with no step left: the tutorial is over, so nothing
    /// stays current and the shroud stays off.
    /// </summary>
    public void onFinish()
    {
        currentTutorialData = null;
        tutorialShroudGrid.gameObject.SetActive(false);
    }
}
