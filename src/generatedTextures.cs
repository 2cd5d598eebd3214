/*
 * Builds hint textures once and keeps them in a lazily created shared object. preGenerate fills
 * controlsText with rendered text from controlGuideScript.customText under fixed keys, and fills
 * xboxControls with button images from keyToTexture.makeXBOX for input ids. keyboardControls and
 * books are only allocated here, and map is never set. Callers reach everything through Instance.
 * Each table is filled only while it is empty, so preGenerate can be called repeatedly, and a
 * table that already holds any entry is left as it is.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class generatedTextures
{
    public Dictionary<string, Texture2D> xboxControls; // textures for xbox buttons
    public Dictionary<string, Texture2D> keyboardControls; // guide to keyboard keys
    public Dictionary<string, Texture2D> controlsText;
    public Dictionary<string, Texture2D> books;
    public Texture2D map;

    private static generatedTextures instance = null;

    /// <summary>
    /// Private, so code outside the class goes through Instance. Every dictionary starts empty,
    /// which the count checks in preGenerate rely on.
    /// </summary>
    private generatedTextures()
    {
        xboxControls = new Dictionary<string, Texture2D>();
        keyboardControls = new Dictionary<string, Texture2D>();
        controlsText = new Dictionary<string, Texture2D>();
        books = new Dictionary<string, Texture2D>();
    }

    public void preGenerate()
    {
        // The Count < 1 guard matters because Dictionary.Add throws on a duplicate key; without
        // it, a second call would fail on the first repeated key, look_txt.
        if (controlsText.Count < 1)
        {
            // Each string, including its bracketed prefixes, is passed to customText unchanged,
            // and the result is stored under a key ending in _txt.
            Instance.controlsText.Add("look_txt", controlGuideScript.customText("look"));
            Instance.controlsText.Add("aim_txt", controlGuideScript.customText("aim"));
            Instance.controlsText.Add("read_txt", controlGuideScript.customText("read"));
            Instance.controlsText.Add("run_txt", controlGuideScript.customText("run"));
            Instance.controlsText.Add("fire_txt", controlGuideScript.customText("[r]fire"));
            Instance.controlsText.Add("meleeready_txt", controlGuideScript.customText("[r]ready"));
            Instance.controlsText.Add("meleeattack_txt", controlGuideScript.customText("[r]attack"));
            Instance.controlsText.Add("reload_txt", controlGuideScript.customText("[r][#FF2222]reload"));
            Instance.controlsText.Add("mark_txt", controlGuideScript.customText("[r]chalk mark"));
            Instance.controlsText.Add("throw_item_txt", controlGuideScript.customText("[r]throw item"));
            Instance.controlsText.Add("throw_light_txt", controlGuideScript.customText("[r]throw light"));
            Instance.controlsText.Add("handr_equip_txt", controlGuideScript.customText("equip item"));
            Instance.controlsText.Add("handr_swap_txt", controlGuideScript.customText("next item"));
            Instance.controlsText.Add("handr_away_txt", controlGuideScript.customText("put away item"));
            Instance.controlsText.Add("handl_equip_txt", controlGuideScript.customText("[r]equip light"));
            Instance.controlsText.Add("handl_swap_txt", controlGuideScript.customText("[r]next light"));
            Instance.controlsText.Add("handl_away_txt", controlGuideScript.customText("[r]put away light"));
            // The extra arguments are passed only for the centred drop and death hints.
            Instance.controlsText.Add("dropl_txt", controlGuideScript.customText("[c]drop light", true));
            Instance.controlsText.Add("dropr_txt", controlGuideScript.customText("[c]drop item", true));
            Instance.controlsText.Add("dead_txt", controlGuideScript.customText("[c]you may rejoin on the next floor", true, 512));
            // The five combo entries are combo_txt, then combo_txt_2 to combo_txt_5, so a count n
            // from 2 to 5 maps to the key "combo_txt_" + n.
            Instance.controlsText.Add("combo_txt", controlGuideScript.customText("[c]combo shot!"));
            Instance.controlsText.Add("combo_txt_2", controlGuideScript.customText("[c]double shot!"));
            Instance.controlsText.Add("combo_txt_3", controlGuideScript.customText("[c]triple shot!"));
            Instance.controlsText.Add("combo_txt_4", controlGuideScript.customText("[c]quadruple shot!"));
            Instance.controlsText.Add("combo_txt_5", controlGuideScript.customText("[c]massacre!"));
            Instance.controlsText.Add("inventoryfull_txt", controlGuideScript.customText("[c][#FF2222]inventory full"));
        }

        if (xboxControls.Count < 1)
        {
            // look_btn is built from the AIM input id; every call here passes 1 as the second
            // argument.
            Instance.xboxControls.Add("look_btn", keyToTexture.makeXBOX(inputConfig.id.AIM, 1));
            Instance.xboxControls.Add("run_btn", keyToTexture.makeXBOX(inputConfig.id.RUN, 1));
            Instance.xboxControls.Add("fire_btn", keyToTexture.makeXBOX(inputConfig.id.FIRE, 1));
            // fire_overlay_btn comes from a separate makeXBOX call with the same arguments as
            // fire_btn, giving two entries for the FIRE input.
            Instance.xboxControls.Add("fire_overlay_btn", keyToTexture.makeXBOX(inputConfig.id.FIRE, 1));
            Instance.xboxControls.Add("throw_btn", keyToTexture.makeXBOX(inputConfig.id.THROW, 1));
            Instance.xboxControls.Add("handl_btn", keyToTexture.makeXBOX(inputConfig.id.NEXTLIGHT, 1));
            Instance.xboxControls.Add("handr_btn", keyToTexture.makeXBOX(inputConfig.id.NEXTITEM, 1));
            Instance.xboxControls.Add("drop_btn", keyToTexture.makeXBOX(inputConfig.id.DROP, 1));
        }
    }

    /// <summary>
    /// Creates the shared object on first access and returns that same object afterwards; its
    /// dictionaries stay empty until preGenerate runs.
    /// </summary>
    public static generatedTextures Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new generatedTextures();
            }
            return instance;
        }
    }
}
