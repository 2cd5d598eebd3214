/// <summary>
/// Shares a volume and a dynamicRange, both starting at 1, and maps a level v to 1 - (1 - volume*v)
/// * clamp(dynamicRange, 0, 1): v of 0.5 gives 0.5 at range 1 and 1 at range 0, and v at or below
/// 1e-7 gives 0.
/// </summary>
public class globalVolume
{
    private static globalVolume instance = null;

    public float volume;
    public float dynamicRange;

    private globalVolume()
    {
        volume = 1.0f;
        dynamicRange = 1.0f;
    }

    public static globalVolume Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new globalVolume();
            }
            return instance;
        }
    }

    public float actualVolume(float v)
    {
        if (v <= 0.0000001f)
        {
            return 0.0f;
        }

        return 1 - (1 - (volume * v)) * (UnityEngine.Mathf.Clamp(dynamicRange, 0, 1));
    }
}
