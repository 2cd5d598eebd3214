/*
 * Holds the distance falloff curve that rumble attenuation reads from a sound's first audio copy.
 */
using UnityEngine;

public class RumbleFalloffScript : MonoBehaviour
{

    public AnimationCurve falloff;

}
