/*
 * Holds a door name set on the object and has no behaviour.
 */
using UnityEngine;

public class matchWithNumberedDoorScript : MonoBehaviour
{
    public string doorname;
}
