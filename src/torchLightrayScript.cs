/*
 * Spawns light-ray effects around the object at start, in rings that widen outward, unless the
 * graphics quality is at minimum or the prefab fails to load. Each ray is parented to this object
 * and tinted with color; updateColors reapplies color to all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class torchLightrayScript : MonoBehaviour
{

    private List<lightrayScript> rays;

    public Color color = new Color(15f, 15f, 15f, 24f);
    public int rings = 3;
    public int inner_ring_rays = 6;
    public int additional_rays_per_ring = 4;
    public int inner_ring_angle = 4;
    public int angle_between_rings = 4;
    // Use this for initialization
    void Start()
    {
        rays = new List<lightrayScript>();
        Object prefab = Resources.Load("effect_prefabs/lightray");
        if (prefab && gameData.Instance.gfxQuality() != gameData.renderQuality.MIN)
        {
            for (int i = 0; i < rings; i++)
            {
                // Ring i sits at i * inner_ring_angle + angle_between_rings degrees. With the
                // defaults, the rings lie at 4, 8 and 12 degrees and hold 6, 10 and 14 rays, 30 in
                // total.
                float angle = (i * (inner_ring_angle) + angle_between_rings);
                float numRays = inner_ring_rays + (additional_rays_per_ring * i);
                for (int j = 0; j < numRays; j++)
                {
                    GameObject g = (GameObject)Instantiate(prefab);
                    lightrayScript script = g.GetComponent<lightrayScript>();
                    g.transform.position = gameObject.transform.position;
                    // Rays are spread evenly around their ring: the sine and cosine of each ray's
                    // fraction of a full turn split the ring angle between the x and y rotations.
                    g.transform.rotation = (gameObject.transform.rotation * Quaternion.Euler(angle * Mathf.Sin(((float)j / numRays) * Mathf.PI * 2), angle * Mathf.Cos(((float)j / numRays) * Mathf.PI * 2), 0));
                    g.transform.parent = gameObject.transform;
                    script.updateColor(color);
                    rays.Add(script);
                }
            }
        }
    }

    /// <summary>
    /// If Start created no rays, the list is empty and this does nothing.
    /// </summary>
    public void updateColors()
    {
        foreach (lightrayScript l in rays)
        {
            l.updateColor(color);
        }
    }

}
