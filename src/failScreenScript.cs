/*
 * Death screen. Start closes the time-survived stat, joins every stat's outputString into
 * blurbstring and triggers a slowdown. OnGUI draws the title and that text once 2.5 seconds have
 * passed. Update plays two voice cues once each and loads the title scene when an action button is
 * held after buttonActivationDelay.
 */
using UnityEngine;

public class failScreenScript : MonoBehaviour {

    public GUIStyle titleGUIStyle;
    public GUIStyle instructionGUIStyle;
    protected float timer = 0;
    protected float buttonActivationDelay = 2f;
    protected string blurbstring = string.Empty;


    void Start () {

        // Stamps endTime with the current time so the survival stat ends at this moment.
        statKeeper.Instance.stats[statKeeper.TYPE.TIME_SURVIVED].endTime = Time.time;
        timer = 0;
        int winningStat = 0;

        foreach (statKeeper.TYPE key in statKeeper.Instance.stats.Keys)
        {
            statisticItem theStat = statKeeper.Instance.stats[key];
            blurbstring += (theStat.outputString()) + "\n";
            if (theStat.number > winningStat)
            {
                winningStat = theStat.number;
            }
            // Each pass overwrites the RANDOM stat with a random value from 0 up to the largest
            // stat number seen so far; the last pass decides the final value.
            statKeeper.Instance.stats[statKeeper.TYPE.RANDOM].number = Mathf.RoundToInt(UnityEngine.Random.Range(0, winningStat));
        }
        blurbstring += ("\n\nPress a button to end");
        timeControl.Instance.triggerSlowdown();
    }
	
	void OnGUI()
    {
        if (timer > 2.5f)
        {
            // Both boxes are centred horizontally. The 1024×768 text box is also centred
            // vertically, while the 1200×200 title starts 500 pixels above the centre.
            float width = Screen.width / 2;
            float height = Screen.height / 2;
            GUI.Box(new Rect(width - 300 * 2, height - 250 * 2, 300 * 4, 50 * 4), "YOU PERISHED", titleGUIStyle);
            GUI.Box(new Rect(width - 256 * 2, height - 96 * 4, 256 * 4, 192 * 4), blurbstring, instructionGUIStyle);
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        float delay = 1.5f;

        // True on just one frame: the timer has reached the mark while the previous frame's time
        // was below it. This gives cues at 2.5 s and 7.5 s.
        if (timer >= 1 + delay && timer - Time.deltaTime < 1 + delay)
        {
            SoundScript.triggerAttached("VO_END", gameObject);
        }
        if (timer >= 6 + delay && timer - Time.deltaTime < 6 + delay)
        {
            SoundScript.triggerAttached("VO_BUTTON", gameObject);
        }

        // Controller pads 0 to 3 use button A. Joysticks 1 to 4 use button 0, but only when the
        // wrapper is off.
        for (int i = 0; i < 4; i++)
        {
            if (timer > buttonActivationDelay && xboxWrapper.button(xboxWrapper.btn.a, i))
            {
                endGame();
            }
        }
        for (int i = 1; i < 5; i++)
        {
            if (timer > buttonActivationDelay && !xboxWrapper.on() && Input.GetKey("joystick " + i + " button 0"))
            {
                endGame();
            }
        }
        if (timer > buttonActivationDelay && Input.GetKey(KeyCode.Space))
        {
            endGame();
        }
    }

    void retryGame()
    {
        statKeeper.Instance.resetAll();
        gameData.Instance.level_id = 0;
        gameData.Instance.gotoLevel(1, false, false);
    }

    void endGame()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("_title_scene");
    }
}
