/*
 * Empty component: it declares no fields, callbacks or behaviour of its own.
 */
using UnityEngine;

public class sceneAutoFollowScript : MonoBehaviour {
}
