/*
 * Represents an opening between two zones and the set of portals visible from it. The constructor
 * registers the portal with both zones and stores its four corners. Link keeps links symmetric,
 * CanSee tests sight lines against static colliders, and LinkAllVisible extends the links through
 * chains of visible portals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class occlusionPortal
{
    public occlusionZoneScript zoneA;
    public occlusionZoneScript zoneB;
    public List<occlusionPortal> links;
    public boundedPlane plane;
    private Vector3[] v;

    public occlusionPortal(Vector3 topleft, Vector3 bottomLeft, Vector3 topRight, occlusionZoneScript zone1,
        occlusionZoneScript zone2)
    {
        links = new List<occlusionPortal>();
        plane = new boundedPlane(topleft, bottomLeft, topRight);
        v = new Vector3[4];
        v[0] = topleft;
        v[1] = bottomLeft;
        v[2] = topRight;
        // The fourth corner completes the parallelogram: topRight moved by the same offset that
        // leads from topLeft to bottomLeft.
        v[3] = topRight + (bottomLeft - topleft);
        this.zoneA = zone1;
        this.zoneB = zone2;
        if (zone1.portals == null)
            Debug.Log("zone1.portals == null");
        if (zone2.portals == null)
            Debug.Log("zone2.portals == null");
        // Both zones must have run Init first, because their portal lists are used here.
        zone1.portals.Add(this);
        zone2.portals.Add(this);
    }

    public bool linksTo(occlusionZoneScript z)
    {
        foreach (occlusionPortal o in links)
        {
            if (o.zoneA == z)
                return true;
            if (o.zoneB == z)
                return true;
        }
        return false;
    }

    public void unLink()
    {
        zoneA.portals.RemoveAll(a => a == this);
        zoneB.portals.RemoveAll(a => a == this);
        {
            foreach (occlusionPortal l in links)
            {
                l.links.RemoveAll(a => a == this);
            }
        }
        zoneA = null;
        zoneB = null;
        plane = null;
    }

    public bool isValid()
    {
        return zoneA != null && zoneB != null;
    }

    public void Link(occlusionPortal p)
    {
        if (!links.Contains(p))
            links.Add(p);
        if (!p.links.Contains(this))
            p.links.Add(this);
    }

    public occlusionZoneScript zoneConnectedTo(occlusionZoneScript z)
    {
        if (z == zoneA)
        {
            return zoneB;
        }
        // Any zone other than zoneA yields zoneA, including a zone that is not on this portal.
        return zoneA;
    }

    public bool CanSee(occlusionPortal p)
    {
        // One unblocked line is enough: centre to centre, a corner to the other centre, or a
        // corner to another corner, with 21 casts at most. The || skips the remaining casts once a
        // line is clear.
        bool visible = !Physics.Linecast(plane.position, p.plane.position, layers.STATICCOLLIDERS());

        foreach (Vector3 local in v)
        {
            visible = visible || !Physics.Linecast(local, p.plane.position, layers.STATICCOLLIDERS());
            foreach (Vector3 otherPos in p.v)
            {
                visible = visible || !Physics.Linecast(local, otherPos, layers.STATICCOLLIDERS());
            }
        }
        return visible;
    }

    public void LinkAllVisible()
    {
        // Breadth-first walk over links, starting here. Each portal taken from the open list is
        // linked to this one. A neighbour this portal cannot see is closed without being linked or
        // explored.
        List<occlusionPortal> closedList = new List<occlusionPortal>();
        List<occlusionPortal> openList = new List<occlusionPortal>();
        openList.Add(this);

        while (openList.Count > 0)
        {
            occlusionPortal current = openList[0];
            if (current != this)
                Link(current);

            openList.Remove(current);
            closedList.Add(current);


            foreach (occlusionPortal p in current.links)
            {
                if (!openList.Contains(p) && !closedList.Contains(p))
                {
                    if (CanSee(p))
                    {
                        openList.Add(p); //explore the next step
                    }
                    else
                    {
                        closedList.Add(p); //dont explore the next step
                    }
                }
            }
        }
    }

    public void draw()
    {
        plane.draw();
        foreach (occlusionPortal l in links)
        {
        }
    }
}
