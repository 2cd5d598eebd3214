/*
 * A zone owns the portals that touch it and the children inside it, and shows or hides all its
 * children together. Init registers the zone with the manager and must run before portals are
 * built. Calculate then links each pair of portals where one can see the other, and extends those
 * links through visible chains.
 */
using System.Collections.Generic;
using UnityEngine;

public class occlusionZoneScript : MonoBehaviour
{
    public List<occlusionPortal> portals;
    public List<occlusionZoneChildScript> zoneChildren;
    public List<occlusionZoneScript> linkedZones;
    public bool visible=true;

    private void Update()
    {
        if (portals != null)
        {
            foreach (occlusionPortal p in portals)
            {
                p.draw();
            }
        }
    }

    public void Init()
    {
        portals = new List<occlusionPortal>();
        zoneChildren = new List<occlusionZoneChildScript>();
        linkedZones = new List<occlusionZoneScript>();
        occlusionManager.Instance.zones.Add(this);
    }

    public void setVisiblility(bool isVisible)
    {
        visible = isVisible;
        foreach (occlusionZoneChildScript c in zoneChildren)
        {
            c.setVisibility(isVisible);
        }
    }

    public bool visibleFrom(occlusionZoneScript z)
    {
        foreach (occlusionPortal p in portals)
        {
            // A zone z counts as visible when any portal here links to a portal that has z on
            // either side.
            if (p.linksTo(z))
            {
                return true;
            }
        }
        return false;
    }

    public void removeBrokenPortals()
    {
        List<occlusionPortal> badPortals = new List<occlusionPortal>();
        foreach (occlusionPortal p in portals)
        {
            if (p==null|| p.zoneA == null || p.zoneB == null || p.zoneA.gameObject == null || p.zoneB.gameObject == null)
            {
                badPortals.Add(p);
            }
        }
        // Removal happens after the scan, because changing portals inside the foreach would throw.
        while (badPortals.Count > 0)
        {
            portals.Remove(badPortals[0]);
            badPortals.Remove(badPortals[0]);
        }
    }

    public void Calculate()
    {
        // Direct pairs are linked first, so that LinkAllVisible has neighbours to walk.
        foreach (occlusionPortal a in portals)
        {
            foreach (occlusionPortal b in portals)
            {
                if (b != a)
                {
                    if (a.CanSee(b))
                    {
                        a.Link(b);
                    }
                }
            }
        }
        foreach (occlusionPortal a in portals)
        {
            a.LinkAllVisible();
        }
    }
}
