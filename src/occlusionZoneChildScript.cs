/*
 * Ties an object's renderers to an occlusion zone so that the zone can switch them on and off. For
 * dynamic objects, it moves the object into the neighbouring zone when it passes through one of
 * its zone's portals. Initialize must run before any other method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class occlusionZoneChildScript : MonoBehaviour
{
    public bool dynamic;
    private occlusionZoneScript _zone;
    private Vector3 lastPosition;
    private List<Renderer> renderers;

    public occlusionZoneScript getZone()
    {
        return _zone;
    }

    public void Initialize(occlusionZoneScript zone)
    {
        renderers = new List<Renderer>();
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            // Only renderers enabled at Initialize are captured, so any that were disabled then
            // are never turned on by zone visibility.
            if (r.enabled)
            {
                renderers.Add(r);
            }
        }
        _zone = zone;
        _zone.zoneChildren.Add(this);
        lastPosition = transform.position;
    }

    public void setVisibility(bool isVisible)
    {
        foreach (Renderer r in renderers)
        {
            if (r != null)
            {
                r.enabled = isVisible;
            }
        }
    }

    private void Update()
    {
        if (dynamic)
        {
            // A squared distance of 0.1 is about 0.32 units. Smaller moves add up, because
            // lastPosition is kept until the threshold is passed.
            if ((transform.position - lastPosition).sqrMagnitude > 0.1f)
            {
                foreach (occlusionPortal p in _zone.portals)
                {
                    if (p.plane.hasCrossed(lastPosition, transform.position))
                    {
                        _zone.zoneChildren.Remove(this);
                        _zone = p.zoneConnectedTo(_zone);
                        _zone.zoneChildren.Add(this);
                        break;
                    }
                }
                lastPosition = transform.position;
            }
        }
    }

    private void OnDestroy()
    {
        if (occlusionManager.Instance.cameras.Contains(this))
        {
            occlusionManager.Instance.cameras.RemoveAll(a => a == this);
        }
        _zone.zoneChildren.Remove(this);
        _zone = null;
    }
}
