using UnityEngine;

/// <summary>
/// A cloud over a locked part of the map; LockedCloudManager lists them and only its own
/// transform is moved.
/// </summary>
public class Cloud : MonoBehaviour
{
}
