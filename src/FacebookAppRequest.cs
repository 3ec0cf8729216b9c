/// <summary>
/// Holds a request id, a Facebook id and an ActionType, all set once in the constructor and exposed
/// only through getters.
/// </summary>
public class FacebookAppRequest
{
	private string requestid = string.Empty;
	private string fbid = string.Empty;
	private ActionType actionType = ActionType.NONE;

	public FacebookAppRequest(string requestid, string fbid, ActionType actionType)
	{
		this.requestid = requestid;
		this.fbid = fbid;
		this.actionType = actionType;
	}

	public string GetRequestID()
	{
		return requestid;
	}

	public string GetFacebookID()
	{
		return fbid;
	}

	public ActionType GetActionType()
	{
		return actionType;
	}
}
