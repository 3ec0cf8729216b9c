/*
 * A popup for failed server data loads that keeps all the base PopupView behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerDataLoadFailedView : PopupView
{

}
