/*
 * A popup for a successful server data load that runs the next action command before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerDataLoadSucceededView : PopupView
{
    [Inject]
    public NextActionCommand nextActionCommand { get; set; }

    public override void OnCancel()
    {
        nextActionCommand.Execute();
        base.OnCancel();
    }
}
