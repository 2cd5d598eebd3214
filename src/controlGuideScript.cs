/*
 * Drives an on-screen control hint overlay. init collects every direct child of the "canvas" child
 * into guibits. Each Update then rescales the canvas to the player camera, hides everything, and
 * re-enables only the hints that match currentMode, the two hand item states, combo, inventoryFull
 * and weaponCharge. Other code sets these public fields; combo and weaponCharge are reset to 0
 * after each pass, so a caller must write them every frame. replaceCustom must run after init,
 * since it writes button images into guibits by element name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class controlGuideScript : MonoBehaviour {

	/// <summary>
	/// Direct children of the canvas in hierarchy order. Every element is found through IDOf by
	/// GameObject name, so init must fill this list before any other method runs.
	/// </summary>
	private List<GameObject> guibits;
	public enum controlMode {OFF, STAND, STAND_RANGED, STAND_MELEE, STAND_BOOK, AIM, READY_MELEE, RELOAD, BUSY, MARK, DEAD};
	public controlMode currentMode = controlMode.OFF;
	public enum itemMode {OFF, HOLDING, FREEHANDS, SWAP};
	public itemMode currentLeftItem = itemMode.OFF;
	public itemMode currentRightItem = itemMode.OFF;
	/// <summary>
	/// Picks the throw label shown while a hand holds something: true shows throw_item_txt, false
	/// shows throw_light_txt.
	/// </summary>
	public bool dropRight;
	public bool inventoryFull;

	public Camera playerCamera;
	protected Canvas canvas;
    public bool testMode;
	public int combo;
    /// <summary>
    /// Set when the input has no creep binding or is a controller. setVisibility then hides
    /// creep_btn and creep_txt after applying any mode list.
    /// </summary>
    bool hideCreep;
    /// <summary>
    /// Fill amount handed to the fire overlay wipe on each pass, then cleared to 0.
    /// </summary>
    public float weaponCharge;
    /// <summary>
    /// Seconds since the first visibility pass; held at 2 once the fade-in has finished.
    /// </summary>
    float fadeInTimer;

	// Use this for initialization
	void Start () {
        // The script initialises itself only in test mode; otherwise its owner must call init and
        // then replaceCustom.
        if (testMode)
        {
            UnityEngine.Debug.Log("go");
            init();
            // Passing null works here because replaceCustomXBOX never reads its argument.
            replaceCustomXBOX(null);
        }
	}

	/// <summary>
	/// Linear scan that returns the first child with a matching name, or -1 when there is none.
	/// Callers index guibits with the result directly.
	/// </summary>
	public int IDOf(string elementName)
	{
		for (int i = 0; i < guibits.Count; i++)
		{
			if (guibits[i].name == elementName) return i;
		}
		return -1;
	}

	public void init()
	{
		canvas = transform.Find("canvas").GetComponent<Canvas>();
		guibits = new List<GameObject>();
		foreach (Transform child in canvas.transform) {
			guibits.Add(child.gameObject);
			if (child.GetComponent<Graphic>())
			{
				// Multiplies each graphic's alpha by half, so a second init call halves it again,
				// e.g. 1.0 becomes 0.5 and then 0.25.
				child.GetComponent<Graphic>().color *= new Vector4(1,1,1,.5f);
			}
		}
	}

	/// <summary>
	/// Renders a string into a new transparent texture, width by 64, in the STD30 font. bottom
	/// places the text so its font height ends at the texture's lower edge; otherwise the text
	/// starts 20 pixels down.
	/// </summary>
	public static Texture2D customText(string s, bool bottom = false, int width = 256)
	{
		Texture2D emptyTex = textureText.clearTex(width, 64, null);
		textData tD = new textData(s);

		if (!bottom)
		{ tD.offset.y = 20; }
		else
		{ tD.offset.y = 64 - textureText.textHeight(fonts.get(fonts.type.STD30)); }
		tD.spacing.x = 2;

		emptyTex = textureText.writeString(tD, emptyTex, fonts.get(fonts.type.STD30));
		emptyTex.Apply();
		return emptyTex;
	}

    /// <summary>
    /// Joystick shares the keyboard path, so its bindings become images through keyToTexture.make.
    /// Any other controller type leaves the textures unchanged.
    /// </summary>
    public void replaceCustom(characterInput inp)
    {
        if (inp.type == characterInput.ControllerType.KBD)
        {
            replaceCustomKeys(inp);
        }
        if (inp.type == characterInput.ControllerType.XBOX)
        {
            replaceCustomXBOX(inp);
        }
        if (inp.type == characterInput.ControllerType.JOY)
        {
            replaceCustomKeys(inp);
        }
    }

    protected RawImage IMG(GameObject g)
    {
        return g.GetComponent<RawImage>();
    }

    /// <summary>
    /// Every named element must exist under the canvas; for a missing name IDOf returns -1, and
    /// that index throws.
    /// </summary>
    protected void replaceCustomKeys(characterInput inp)
    {
        // set up buttons that are always on
        IMG(guibits[IDOf("look_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.AIM));
        IMG(guibits[IDOf("run_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.RUN));
        IMG(guibits[IDOf("fire_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.FIRE));
        // The overlay shows the same FIRE binding as fire_btn; its guiImageWipeScript crops it to
        // show weaponCharge.
        IMG(guibits[IDOf("fire_overlay_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.FIRE));
        IMG(guibits[IDOf("throw_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.THROW));

        IMG(guibits[IDOf("handl_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.NEXTLIGHT));
        IMG(guibits[IDOf("handr_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.NEXTITEM));
        IMG(guibits[IDOf("drop_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.DROP));
        // An empty CREEP binding keeps the creep hint hidden rather than drawing a blank key.
        if (inp.config.button(inputConfig.id.CREEP) != string.Empty)
        {
            IMG(guibits[IDOf("creep_btn")]).texture = keyToTexture.make(inp.config.button(inputConfig.id.CREEP));
        }
        else
        {
            hideCreep = true;
        }
    }

    protected void replaceCustomXBOX(characterInput inp)
    {

        // Controller images are built only while the shared generatedTextures cache is empty, so
        // later calls reuse the same textures.
        if (generatedTextures.Instance.xboxControls.Count < 1)
        {
            // set up buttons that are always on
            generatedTextures.Instance.xboxControls.Add("look_btn",
                keyToTexture.makeXBOX(inputConfig.id.AIM));
            generatedTextures.Instance.xboxControls.Add("run_btn",
                keyToTexture.makeXBOX(inputConfig.id.RUN));
            generatedTextures.Instance.xboxControls.Add("fire_btn",
                keyToTexture.makeXBOX(inputConfig.id.FIRE));
            generatedTextures.Instance.xboxControls.Add("fire_overlay_btn",
                keyToTexture.makeXBOX(inputConfig.id.FIRE));
            generatedTextures.Instance.xboxControls.Add("throw_btn",
                keyToTexture.makeXBOX(inputConfig.id.THROW));
            generatedTextures.Instance.xboxControls.Add("handl_btn",
                keyToTexture.makeXBOX(inputConfig.id.NEXTLIGHT));
            generatedTextures.Instance.xboxControls.Add("handr_btn",
                keyToTexture.makeXBOX(inputConfig.id.NEXTITEM));
            generatedTextures.Instance.xboxControls.Add("drop_btn",
                keyToTexture.makeXBOX(inputConfig.id.DROP));
        }

        // Each cache key doubles as a canvas child name, so every key must match an element.
        foreach (string key in generatedTextures.Instance.xboxControls.Keys)
        {
            IMG(guibits[IDOf(key)]).texture = generatedTextures.Instance.xboxControls[key];
        }
        hideCreep = true;
    }

    /// <summary>
    /// Objects without a Graphic component are left unchanged.
    /// </summary>
    void SetEnabled(GameObject g, bool on)
	{
		if (g.GetComponent<Graphic>())
		{
			g.GetComponent<Graphic>().enabled = on; return;
		}
	}

	void hideAll()
	{
		for (int i = 0; i < guibits.Count; i++)
		{
            // Combo texts are skipped here, and this script never disables them itself.
            if (!guibits[i].name.Contains("combo_txt"))
            {
                SetEnabled(guibits[i], false);
            }
		}
	}

	void showList(string[] list)
	{
		foreach (string s in list)
		{
			// Logs the missing name before the indexing below is attempted.
			if (IDOf(s) < 0) { Debug.Log (s + " does not exist"); }
			SetEnabled(guibits[IDOf(s)], true);
		}
    }

    void setVisibility()
	{
		hideAll();

		// OFF has no case, so in OFF mode only the hand, throw, combo, inventory and fade elements
		// can appear.
		switch (currentMode)
		{
		case controlMode.STAND:
			string[] standlist = {"look_btn", "look_txt",  "run_btn", "run_txt", "creep_btn", "creep_txt"};
			showList(standlist);
			break;
		case controlMode.STAND_RANGED:
			string[] standrangedlist = {"look_btn", "aim_txt", "run_btn", "run_txt", "creep_btn", "creep_txt"};
			showList(standrangedlist);
			break;
		case controlMode.STAND_MELEE:
			string[] standmeleelist = {"look_btn", "look_txt", "fire_btn", "meleeready_txt", "run_btn", "run_txt", "creep_btn", "creep_txt"};
			showList(standmeleelist);
			break;
		case controlMode.READY_MELEE:
			string[] readymeleelist = {"look_btn", "look_txt", "fire_overlay_btn", "meleeattack_txt", "run_btn", "run_txt", "creep_btn", "creep_txt"};
			showList(readymeleelist);
			break;
		case controlMode.STAND_BOOK:
			string[] standbooklist = {"look_btn", "read_txt", "run_btn", "run_txt", "creep_btn", "creep_txt"};
			showList(standbooklist);
			break;
		case controlMode.AIM:
			string[] aimlist = {"look_btn", "aim_txt", "fire_btn", "fire_txt"};
			showList(aimlist);
			break;
		case controlMode.RELOAD:
			string[] reloadlist = {"look_btn", "aim_txt", "fire_btn", "reload_txt"};
			showList(reloadlist);
			break;
		case controlMode.BUSY:
			// BUSY shows no mode hints, but the item and status elements below are still applied.
			string[] busylist = {};
			showList(busylist);
			break;
		case controlMode.MARK:
			string[] marklist = {"look_btn", "look_txt", "fire_btn", "mark_txt", "run_btn", "run_txt", "creep_btn", "creep_txt"};
			showList(marklist);
			break;
		case controlMode.DEAD:
			string[] deadlist = {"dead_txt"};
			showList(deadlist);
			break;
		}
        // Runs after the mode list, so it overrides the creep entries of every mode.
        if (hideCreep)
        {
            SetEnabled(guibits[IDOf("creep_btn")], false);
            SetEnabled(guibits[IDOf("creep_txt")], false);
        }
        // When DEAD, only dead_txt from the switch, plus the fade panel, can be shown.
        if (currentMode != controlMode.DEAD)
        {
            // A combo of 2 to 5 enables combo_txt_2 to combo_txt_5, and larger values clamp to 5,
            // so 8 shows combo_txt_5. A value of 0 or 1 shows nothing.
            if (combo > 1)
            {
                if (combo > 5) { combo = 5; }
                SetEnabled(guibits[IDOf("combo_txt_" + combo)], true);
                combo = 0;
            }
            // Each active hand shows its button plus one label for its state: FREEHANDS shows the
            // equip label, HOLDING the away label and SWAP the swap label.
            if (currentLeftItem != itemMode.OFF)
            {
                SetEnabled(guibits[IDOf("handl_btn")], true);
                if (currentLeftItem == itemMode.FREEHANDS)
                {
                    SetEnabled(guibits[IDOf("handl_equip_txt")], true);
                }
                if (currentLeftItem == itemMode.HOLDING)
                {
                    SetEnabled(guibits[IDOf("handl_away_txt")], true);
                }
                if (currentLeftItem == itemMode.SWAP)
                {
                    SetEnabled(guibits[IDOf("handl_swap_txt")], true);
                }
            }
            if (currentRightItem != itemMode.OFF)
            {
                SetEnabled(guibits[IDOf("handr_btn")], true);
                if (currentRightItem == itemMode.FREEHANDS)
                {
                    SetEnabled(guibits[IDOf("handr_equip_txt")], true);
                }
                if (currentRightItem == itemMode.HOLDING)
                {
                    SetEnabled(guibits[IDOf("handr_away_txt")], true);
                }
                if (currentRightItem == itemMode.SWAP)
                {
                    SetEnabled(guibits[IDOf("handr_swap_txt")], true);
                }
            }

            // The throw hint appears whenever either hand is HOLDING or SWAP.
            if (currentLeftItem == itemMode.HOLDING || currentLeftItem == itemMode.SWAP || currentRightItem == itemMode.HOLDING || currentRightItem == itemMode.SWAP)
            {
                SetEnabled(guibits[IDOf("throw_btn")], true);
                if (dropRight)
                {
                    SetEnabled(guibits[IDOf("throw_item_txt")], true);
                }
                else
                {
                    SetEnabled(guibits[IDOf("throw_light_txt")], true);
                }
            }

            if (inventoryFull && currentMode != controlGuideScript.controlMode.DEAD)
            {
                SetEnabled(guibits[IDOf("inventoryfull_txt")], true);
            }
        }
		// Alpha is clamp01(1.5 − 0.75·t). The panel stays fully black until t reaches 2/3 s, then
		// fades, e.g. 0.75 at t = 1 and 0 at t = 2.
		fadeInTimer += Time.deltaTime;
        if (fadeInTimer < 2)
        {
            // do a screen fade
            SetEnabled(guibits[IDOf("fade_panel")], true);
            guibits[IDOf("fade_panel")].GetComponent<Image>().color =
                new Color(0, 0, 0, Mathf.Clamp01(1.5f - (fadeInTimer * 1.5f / 2f)));
        }
        else
        {
            // Holding the timer at 2 stops it growing. Because hideAll already disabled the panel,
            // it stays hidden from then on.
            fadeInTimer = 2f;
        }

        // fire_overlay_btn must carry a guiImageWipeScript.
        guibits[IDOf("fire_overlay_btn")].GetComponent<guiImageWipeScript>().wipe = weaponCharge;
        weaponCharge = 0;
    }

    void Update ()
    {
        // Scaling runs only when this object has its own Camera and a player camera is assigned;
        // the overlay viewport is then matched to the player's.
        if (GetComponent<Camera>() != null && playerCamera != null)
        {
            float minscale = .65f;
            float mindimension = 840;
            // Scale is 0.65 × (1 − max(0, (840 − width) / 840)). A width of 840 or more gives
            // 0.65; a width of 420 gives 0.65 × 0.5 = 0.325.
            float scalex = minscale * (1 - Mathf.Max(0, (mindimension - (playerCamera.pixelWidth)) / mindimension));
            canvas.GetComponent<CanvasScaler>().scaleFactor = scalex;
            GetComponent<Camera>().pixelRect = playerCamera.pixelRect;
        }

        // Visibility is rebuilt from the public fields on every frame.
        setVisibility();
	}

}
