using UnityEngine;

/// <summary>
/// Debug button for trying levels. While levelNumber is above 0, LevelConfig loads level files
/// from Data/DebugLevels instead of Data/Levels.
/// </summary>
public class DebugLevelButton : MonoBehaviour
{
    public static int levelNumber = 0;
}
