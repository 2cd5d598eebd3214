/*
 * Draws the floor title, a blinking join prompt and a pause banner, and decides each frame whether
 * time is paused. Play pauses automatically when every present player is ragdolling or in menu
 * mode, except while loading, while building, or when nobody is alive. The pause axis toggles a
 * manual pause.
 */
using UnityEngine;

public class levelOverlayScript : MonoBehaviour {

    public GUIStyle levelnumBox;
    public GUIStyle pauseBox;
    protected float alpha = -.1f;
    protected bool pressingPause;

    private float joinTimer = 0;
    private bool pauseButton;

    void OnGUI()
    {
        // guialpha follows alpha up to 1, then falls as 2 − alpha, capped at 0.6: alpha 0.5 gives
        // 0.5, and 1.9 gives 0.1.
        float guialpha = Mathf.Clamp(alpha < 1 ? alpha : 2 - alpha, 0f, 0.6f);
        if (guialpha > 0.05f)
        {
            GUI.Box(new Rect(20, 20, 630, 50), "The " + ordinalNumberGenerator.fromInt(gameData.Instance.currentFloorNum) + " floor", levelnumBox);
        }
        // Between 11 and 17 s the prompt blinks every half second. It is hidden when more than one
        // player is alive or past the first floor. The colour set at the end affects the style on
        // the next GUI pass.
        if (joinTimer > 11f && joinTimer < 17f)
        {
            levelnumBox.fontSize = 38;
            guialpha = 0.5f;
            if (joinTimer % 1f > 0.5f)
            {
                guialpha = 0;
            }
            if (gameData.Instance.aliveplayers > 1) { guialpha = 0; }
            if (gameData.Instance.currentFloorNum > 1) { guialpha = 0; }
            GUI.Box(new Rect(Screen.width - 230, Screen.height - 50, 230, 50), "PRESS A TO JOIN", levelnumBox);
        }

        if (timeControl.paused)
        {
            GUI.Box(new Rect((Screen.width / 2) - (315), Screen.height - 50, 630, 50), "PAUSED", pauseBox);
        }
        levelnumBox.normal.textColor = new Color(1, 1, 1, guialpha);
    }

    void Update () {
        // The toggle fires only on the frame the axis first goes positive, tracked through
        // pressingPause.
        if (!pressingPause && Input.GetAxisRaw("pause") > 0)
        {
            pauseButton = !pauseButton;
        }

        // Starts paused; any player who is neither ragdolling nor in menu mode clears it.
        bool pausegame = true;
        if (gameData.Instance.isLoading)
        { pausegame = false; }
        if (gameData.Instance.isBuilding)
        { pausegame = false; }
        if (gameData.Instance.playerList != null)
        {
            foreach (GameObject player in gameData.Instance.playerList)
            {
                if (player != null && player.GetComponent<playerScript>())
                {
                    if (!player.GetComponent<playerScript>().isRagDolling &&
                        !player.GetComponent<playerScript>().input.menuMode)
                    {
                        pausegame = false;
                    }
                }
            }

        }
        if (gameData.Instance.aliveplayers < 1)
        { pausegame = false; }

        timeControl.paused = pausegame || pauseButton;
        pressingPause = (Input.GetAxisRaw("pause") > 0);

        // alpha and joinTimer advance only once buildstage passes 99; alpha climbs 0.2 per second
        // from −0.1.
        if (GetComponent<levelbuilderScript>().buildstage > 99)
        {
            alpha += Time.deltaTime / 5;
            joinTimer += Time.deltaTime;
        }
    }
}
