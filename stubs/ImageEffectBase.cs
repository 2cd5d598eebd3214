// Stand-in for the engine's image-effect base class (Standard Assets' ImageEffectBase, global namespace;
// not the original): holds the effect's shader and a material made from it on first use. No image is
// processed here.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;
    Material m_Material;

    // Without a shader the effect cannot run, so it switches itself off.
    protected virtual void Start()
    {
        if (shader == null) enabled = false;
    }

    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.DontSave;
            }
            return m_Material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_Material) DestroyImmediate(m_Material);
    }
}
