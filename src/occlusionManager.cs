/*
 * Keeps the global lists of occlusion zones and of children registered as cameras, and decides
 * which zones are shown. A zone is shown when any camera is inside it or sits in a zone its
 * portals link to. When enabled is false, every zone is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class occlusionManager
{
    public bool enabled;
    public List<occlusionZoneChildScript> cameras;
    public List<occlusionZoneScript> zones;
    private static occlusionManager instance;

    public void updateVisibility()
    {
        foreach (occlusionZoneScript z in zones)
        {
            bool visibility = false;
            foreach (occlusionZoneChildScript c in cameras)
            {
                if (z.zoneChildren.Contains(c) || z.visibleFrom(c.getZone()))
                {
                    visibility = true;
                }
            }
            if (!enabled)
            {
                visibility = true;
            }

            // Only zones whose state changes are updated, so repeated calls do not touch
            // renderers.
            if (visibility != z.visible)
            {
                z.setVisiblility(visibility);
            }
        }
    }


    public static occlusionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new occlusionManager();
                instance.cameras = new List<occlusionZoneChildScript>();
                instance.zones = new List<occlusionZoneScript>();
            }
            return instance;
        }
        set { }
    }
}
