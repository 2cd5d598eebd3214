/*
 * Maps each enum value by position to a font folder name, then loads that folder's metrics text
 * and texture into a fontData, so the enum order must match the paths array.
 */
using UnityEngine;

public class fonts
{
    public fonts()
    {
    }

    protected static string[] paths =
    new string[]
    {
            "GrimGhost200",
            "GrimGhost45",
            "GrimGhost60ish",
            "GrimGhost24",
            "GrimGhost140",
            "GrimGhost14",
            "GrimGhost30"
    };

    public enum type
    {
        STD200,
        STD45,
        STD60,
        STD24,
        STD140,
        STD14,
        STD30
    };

    public static fontData get(type t)
    {
        string path = "ui_prefabs/assets/fonts/" + paths[(int)t] + "/";
        return new fontData(virtualResources.Instance.Load(path + "Metrics") as TextAsset,
        virtualResources.Instance.Load(path + "Texture") as Texture2D);
    }
}
