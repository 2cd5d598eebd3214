/*
 * Holds shared lists of rumble listeners and emitters; Instance creates the tracker and runs
 * initialize once, and calling initialize again replaces both lists with empty ones.
 */
using System.Collections.Generic;

public class rumbleEntityTracker
{
    private static rumbleEntityTracker instance = null;

    public List<RumbleListenerScript> listeners;
    public List<RumbleEmitterScript> emitters;

    public static rumbleEntityTracker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new rumbleEntityTracker();
                instance.initialize();
            }
            return instance;
        }
    }

    public void initialize()
    {
        listeners = new List<RumbleListenerScript>();
        emitters = new List<RumbleEmitterScript>();
    }
}
