/*
 * Adds nothing to PopupView; showing, hiding and layout come from the base class.
 */
using UnityEngine;

public class PurchaseFailedView : PopupView
{	
}
