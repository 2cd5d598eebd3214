/*
 * Shows a closing message in dark fog and returns to the game when any controller or the keyboard
 * presses an action button. Start saves the scene fog, applies this object's fog values, and draws
 * two text blocks into one 1024×512 texture. OnDestroy puts the saved fog back. Update ignores
 * input until buttonActivationDelay seconds have passed.
 */
using UnityEngine;

public class endScreenScript : MonoBehaviour {

	protected float savedDensity;
	protected Color savedColor;
	public float fogDensity = 0.19f;
	public Color fogColor = Color.black;
	private float timer;
    private float buttonActivationDelay = 1f;

	// Use this for initialization
	void Start () {
        string topstring = "[c][#EEEEEE]Congratulations on getting this far!\n[c][#DDDDDD]";
        string bottomstring = @"





[c]We do have plans for special additional content to show up after this point,
[c]but its not ready yet :(

[c]you can help us make this happen by donating and giving us your support at
[c]gamestudio.example


[c]you can also press a button and keep going anyway!";

        // The fog is saved before it is overwritten so OnDestroy can restore the scene's own
        // values.
        savedDensity = RenderSettings.fogDensity;
		savedColor = RenderSettings.fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogColor = fogColor;

        GameObject textobj = new GameObject();
        textobj.transform.parent = transform;
        // A GUITexture is placed in viewport space, so (0.5, 0.5) is the centre of the screen.
        textobj.transform.position = new Vector3(.5f, .5f, 0);
        textobj.AddComponent<GUITexture>();
        textobj.AddComponent<pixelCorrectGUITexture>();
        GUITexture texty = textobj.GetComponent<GUITexture>();

        texty.color = new Color(.5f, .5f, .5f, .4f);
        // The heading is written in the larger font, then the second block is drawn onto that same
        // texture in the smaller font.
        texty.texture = textureText.writeString(new textData(topstring), textureText.clearTex(1024, 512), fonts.get(fonts.type.STD60));
        texty.texture = textureText.writeString(new textData(bottomstring), texty.texture as Texture2D, fonts.get(fonts.type.STD30));
        (texty.texture as Texture2D).Apply();
    }

    void OnDestroy()
    {
        RenderSettings.fogDensity = savedDensity;
        RenderSettings.fogColor = savedColor;
    }

    // Update is called once per frame
    void Update () {
        timer += Time.deltaTime;
        // Scans every ID in the inclusive controller range. The controller that presses becomes
        // the only active player.
        for (int cont = characterInput.ID_RANGE_XBOX[0]; cont <= characterInput.ID_RANGE_XBOX[1]; cont++)
        {
            if (timer > buttonActivationDelay && characterInput.AnyActionButton(cont))
            {
                gameData.Instance.activePlayerIDs.Clear();
                gameData.Instance.activePlayerIDs.Add(cont);
                toTitle();
            }
        }
        for (int cont = characterInput.ID_RANGE_JOYSTICK[0]; cont <= characterInput.ID_RANGE_JOYSTICK[1]; cont++)
        {
            // Joystick IDs are read only while xboxWrapper.on() is false.
            if (timer > buttonActivationDelay && !xboxWrapper.on() && characterInput.AnyActionButton(cont))
            {
                gameData.Instance.activePlayerIDs.Clear();
                gameData.Instance.activePlayerIDs.Add(cont);
                toTitle();
            }
        }
        // The keyboard range constant is used as a single player ID.
        if (timer > buttonActivationDelay && characterInput.AnyActionButton(characterInput.ID_RANGE_KEYBOARD))
        {
            gameData.Instance.activePlayerIDs.Clear();
            gameData.Instance.activePlayerIDs.Add(characterInput.ID_RANGE_KEYBOARD);
            toTitle();
        }
    }

    /// <summary>
    /// Sends gameData to the GAME location.
    /// </summary>
    void toTitle()
    {
        gameData.Instance.goTo(gameData.LOCATION.GAME);
    }
}
