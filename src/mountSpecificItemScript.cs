/*
 * Holds an item name set on the object and has no behaviour.
 */
using UnityEngine;

public class mountSpecificItemScript : MonoBehaviour
{
    public string itemname = string.Empty;
}
