using UnityEngine;

/// <summary>
/// Marks a camera mount: the room cameras that roomCamMountManager collects, and the aim and close
/// mounts of items and players. Only its transform is used.
/// </summary>
public class cameraMountScript : MonoBehaviour {
}
