/*
 * Registers with rumbleEntityTracker. Each frame it sets its controller's heavy and light
 * vibration to the strongest values among all playing emitters allowed on those controls. The
 * controls come from a basicCreatureScript on the same object, and nothing is sent until one is
 * found. On destroy the rumble is set to zero so the controller stops vibrating.
 */
using UnityEngine;
using System.Collections.Generic;

public class RumbleListenerScript : MonoBehaviour
{

    public characterInput control;

    // Use this for initialization
    void Start()
    {
        rumbleEntityTracker.Instance.listeners.Add(this);
    }

    void OnDestroy()
    {
        if (control != null)
        {
            control.setRumble(0, 0);
        }

        rumbleEntityTracker.Instance.listeners.Remove(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (control == null)
        {
            if (gameObject.GetComponent<basicCreatureScript>())
                control = gameObject.GetComponent<basicCreatureScript>().input;
        }
        else
        {
            // Keeping the maximum rather than a sum means several emitters never stack past the
            // strongest single one.
            float heavymag = 0;
            float lightmag = 0;

            foreach (RumbleEmitterScript e in rumbleEntityTracker.Instance.emitters)
            {
                if (e.isPlaying() && e.playOnTheseControls(control))
                {

                    // The falloff curve is evaluated with the plain distance, not its square.
                    float distance = (e.position - gameObject.transform.position).magnitude;

                    if (e.GetHeavyMagnitude(distance) > heavymag)
                        heavymag = e.GetHeavyMagnitude(distance);
                    if (e.GetLightMagnitude(distance) > lightmag)
                        lightmag = e.GetLightMagnitude(distance);
                }
            }
            control.setRumble(heavymag, lightmag);
        }
    }
}
