/*
 * Holds a monster name set on the object and has no behaviour.
 */
using UnityEngine;

public class specificMonsterPointScript : MonoBehaviour
{
    public string monster = string.Empty;
}
