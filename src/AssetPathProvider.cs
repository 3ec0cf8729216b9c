/*
 * Maps a type to the resource folder its prefabs load from, by exact Type equality: only
 * ElementLayer and IPopup itself match, and any other type, including a class implementing IPopup,
 * gets an empty string.
 */
using System;

public class AssetPathProvider
{
    public string getPrefabPath(Type type)
    {
        string path = string.Empty;
        if (type == typeof(ElementLayer))
        {
            path = "prefab";
        }
        else if (type == typeof(IPopup))
        {
            path = "prefab/popups";
        }
        return path;
    }
}
