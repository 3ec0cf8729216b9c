// Stand-in for the Facebook SDK example helper GraphUtil (global namespace): builds the Graph query for a
// user's profile picture.
public static class GraphUtil
{
	public static string GetPictureQuery(string facebookID, int? width = null, int? height = null)
	{
		string query = "/" + facebookID + "/picture";
		string separator = "?";
		if (width.HasValue)
		{
			query += separator + "width=" + width.Value;
			separator = "&";
		}
		if (height.HasValue)
		{
			query += separator + "height=" + height.Value;
		}
		return query;
	}
}
