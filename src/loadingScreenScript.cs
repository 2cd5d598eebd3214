/*
 * Saves the scene's fog density and colour, fills the view with thick fog of the chosen colour
 * behind a "BUILDING LEVEL" text label, then thins the fog each frame. OnDestroy puts back the
 * saved values, so Start must read them before overwriting.
 */
using UnityEngine;

public class loadingScreenScript : MonoBehaviour {
    protected float savedDensity;
    protected Color savedColor;

    public float fogDensity = 0.19f;
    public Color fogColor = Color.black;

    private float time = 0f;

    // Use this for initialization
    void Start () {
        savedDensity = RenderSettings.fogDensity;
        savedColor = RenderSettings.fogColor;

        RenderSettings.fogDensity = 100;
        RenderSettings.fogColor = fogColor;
        GameObject guiImage = new GameObject();
        guiImage.transform.parent = transform;
        guiImage.transform.position = new Vector3(0.5f, 0.05f, 0);
        guiImage.AddComponent<GUITexture>();
        guiImage.AddComponent<pixelCorrectGUITexture>();
        GUITexture texture = guiImage.GetComponent<GUITexture>();
        texture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        texture.texture = textureText.writeString(new textData("[c][#DDDDDD]BUILDING LEVEL"), textureText.clearTex (128, 64), fonts.get (fonts.type.STD24));
        ((Texture2D)texture.texture).Apply();
    }

    // Update is called once per frame
    void Update () {
        // Each frame adds at least 0.1, so density 1 - time*0.05 reaches the default 0.19 by time
        // 16.2, within 162 frames at most.
        time += Mathf.Max (0.1f, Time.deltaTime);
        RenderSettings.fogDensity = Mathf.Max (fogDensity, 1f - (time * 0.05f));
    }

    void OnDestroy() {
        RenderSettings.fogDensity = savedDensity;
        RenderSettings.fogColor = savedColor;
    }
}
