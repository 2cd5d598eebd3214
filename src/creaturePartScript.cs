/*
 * Holds a reference to a basicCreatureScript on this object.
 */
using UnityEngine;

public class creaturePartScript : MonoBehaviour
{
    public basicCreatureScript creature;
}
