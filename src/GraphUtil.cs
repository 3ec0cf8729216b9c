/// <summary>
/// Graph API queries built for FacebookManager.
/// </summary>
public static class GraphUtil
{
    /// <summary>
    /// The query for a user's profile picture of the given size in pixels, for example
    /// "/me/picture?width=200&amp;height=200"; equal sides give a square picture.
    /// </summary>
    public static string GetPictureQuery(string facebookId, int width, int height)
    {
        return string.Format("/{0}/picture?width={1}&height={2}", facebookId, width, height);
    }
}
