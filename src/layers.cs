/*
 * Turns fixed layer indices into bitmask ints, where layer n becomes 1 << n, and ORs these masks
 * together for queries that need several layers. Indices come either from the ID_ methods or from
 * literals in the mask methods (16, 24, 29). The camera helpers offset a camera id into reserved
 * bit ranges.
 */
using UnityEngine;

public class layers
{
    private static layers instance = null;

    private layers()
    {

    }

    public static layers Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new layers();
            }
            return instance;
        }
    }

    public static int ROOMZONES()
    {
        return 1 << ID_ROOMZONES();
    }

    public static int ANIMATEDSKELETONS()
    {
        return 1 << ID_ANIMATEDSKELETONS();
    }

    public static int STATICCOLLIDERS()
    {
        return 1 << ID_STATICCOLLIDERS();
    }

    public static int DYNAMICCOLLIDERS()
    {
        return 1 << ID_DYNAMICCOLLIDERS();
    }

    public static int COLLIDERS()
    {
        return STATICCOLLIDERS() | DYNAMICCOLLIDERS() | ANIMATEDSKELETONS() | BIGDYNAMICCOLLIDERS();
    }

    public static int VISUALOBSTRUCTIONS()
    {
        return STATICCOLLIDERS() | BIGDYNAMICCOLLIDERS();
    }

    public static int BIGDYNAMICCOLLIDERS()
    {
        return 1 << 16;
    }

    public static int CHARACTERCONTROLLERS()
    {
        return 1 << 24;
    }

    public static int BLOCKPATHING()
    {
        return 1 << ID_BLOCKPATHING();
    }

    public static int ALLOBSTRUCTIONS()
    {
        return BIGDYNAMICCOLLIDERS() | CHARACTERCONTROLLERS() | STATICCOLLIDERS();
    }

    public static int ALLSCENERYOBSTRUCTIONS()
    {
        return BIGDYNAMICCOLLIDERS() | STATICCOLLIDERS();
    }

    public static int ALLOBSTRUCTIONSANDTRAPS()
    {
        return ALLOBSTRUCTIONS() | TRAPZONES();
    }

    public static int TRAPZONES()
    {
        return 1 << 29;
    }

    public static int HIDDEN()
    {
        return 1 << ID_HIDDEN();
    }

    //cam hidden
    public static int CAMHIDDEN(int id)
    {
        // + binds tighter than <<, so this is 1 << (id + 9): camera id 2 gives bit 11, value 2048.
        return 1 << id + 9;
    }

    //cam only
    public static int CAMONLY(int id)
    {
        return 1 << id + 19;
    }

    public static int ALLCAMONLY()
    {
        // 0xF00000 sets bits 20 through 23, which are the CAMONLY bits for ids 1 to 4.
        return 0xF00000;
    }

    public static int VISIBLETOCAM(int id)
    {
        // Starts from every bit except this camera's hidden bit, HIDDEN, the ALLCAMONLY bits and
        // TRAPZONES, then ORs this camera's own camera-only bit back in; for id 1, bit 20 is first
        // cleared by ALLCAMONLY and then restored.
        return CAMONLY(id) | ~(CAMHIDDEN(id) | HIDDEN() | ALLCAMONLY() | TRAPZONES());
    }

    public static int ONLYSHOWCAM_ID(int CameraID)
    {
        // Returns a layer index, not a mask; that index is the bit CAMONLY sets for the same id.
        return 19 + CameraID;
    }

    public static int TEMP_STAMP()
    {
        return 1 << ID_TEMPSTAMP();
    }

    public static int ID_ROOMZONES()
    {
        // Index 31 is the sign bit, so ROOMZONES() is int.MinValue; test it with & rather than by
        // comparing with zero.
        return 31;
    }

    public static int ID_STATICCOLLIDERS()
    {
        return 8;
    }

    public static int ID_ANIMATEDSKELETONS() { return 17; }

    public static int ID_DYNAMICCOLLIDERS()
    {
        return 9;
    }

    public static int ID_HIDDEN()
    {
        return 30;
    }

    public static int ID_BLOCKPATHING()
    {
        return 28;
    }

    public static int ID_TEMPSTAMP()
    {
        return 27;
    }
}
