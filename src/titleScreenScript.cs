/*
 * Runs the title screen: Start fills the version label and blackens the fade panel, and Update
 * fades that panel, eases the music and, after buttonActivationDelay, polls Xbox, joystick and
 * keyboard input. An action press stores that input's ID as the only active player and calls
 * startGame, while back or escape quits. startGame plays the 'Take 001' clip when present and ends
 * in transitionToLevel, which loads level 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class titleScreenScript : MonoBehaviour {

    //total amount of elapsed time since start of title.
    protected float timer;

    /// <summary>
    /// Two seconds matches the time the fade panel takes to clear in Update, so input is ignored
    /// until the screen is visible.
    /// </summary>
    protected float buttonActivationDelay = 2.0f; //how long must we wait before pressing start?

	// Use this for initialization
	void Start () {
        timer = 0.0f;
        string platf = gameData.Instance.getPlatform();
        if(!xboxWrapper.on() && platf == "win")
        {
            platf = platf + " compatiblility ";
        }
        // VERSION is divided by 1000, so a value of 1234 displays as V1.234.
        string v = platf + " V" + ((float)gameData.VERSION / 1000).ToString();
        version.text = v;

        //precache generated textures at startup to prevent framerate hesitancy.
        generatedTextures.Instance.preGenerate();

        //set fade panel to black
        fadePanel.color = Color.black;
	}


    public RawImage title;

    public Image fadePanel;

    public Text otherText;

    public Text version;

    public GameObject introBook;

    //is title transitioning?
    private bool isTransitioning;

    /// <summary>
    /// Starts below zero but is clamped to 0 on the first Update, then rises by 1/50 per second,
    /// reaching the 0.4 cap after 20 seconds.
    /// </summary>
    private float titlemusVol = -0.2f;

    private float titleAlpha = 0.5f;

	// Update is called once per frame
	void Update () {
        // Alpha is 1.5 minus 0.75 per second, clamped to 0..1: fully black until about 0.67 s,
        // half at 1.33 s, clear at 2 s.
        fadePanel.color = new Color(0, 0, 0, Mathf.Clamp01(1.5f - (timer * 1.5f/2.0f)));

        if (isTransitioning)
        {
            // While transitioning the music falls by 0.1 per second, so a full 0.4 volume fades
            // out in 4 seconds.
            titlemusVol -= Time.deltaTime / 10.0f;
        }
        else
        {
            titlemusVol += Time.deltaTime / 50.0f;
        }

        titlemusVol = Mathf.Clamp(titlemusVol, 0.0f, 0.4f);
        SoundScript.soundVol("MUSIC", titlemusVol, gameObject);

        if (isTransitioning)
        {
            // The title starts at alpha 0.5 and loses 1 per second, so it disappears half a second
            // into the transition.
            titleAlpha -= Time.deltaTime;
            title.color = new Color(1, 1, 1, titleAlpha);
        }

        timer += Time.deltaTime;

        if (!isTransitioning)
        {

            // Skipping the title picks player ID 2 and starts immediately, without waiting for the
            // activation delay.
            if (gameData.Instance.SKIP_TITLE)
            {
                gameData.Instance.activePlayerIDs.Clear();
                gameData.Instance.activePlayerIDs.Add(2);
                startGame();
            }
            //start with any button XBOX
            for (int i = characterInput.ID_RANGE_XBOX[0]; i <= characterInput.ID_RANGE_XBOX[1]; i++)
            {
                if (timer > buttonActivationDelay && characterInput.AnyActionButton(i))
                {
                    gameData.Instance.activePlayerIDs.Clear();
                    gameData.Instance.activePlayerIDs.Add(i);

                    startGame();
                }
                int conID = characterInput.ControllerID(i);
                //quit with back on xbox controller
                if (timer > buttonActivationDelay && xboxWrapper.button(xboxWrapper.btn.back, conID))
                {
                    quitGame();
                }
            }
            for (int i = characterInput.ID_RANGE_JOYSTICK[0]; i <= characterInput.ID_RANGE_JOYSTICK[1]; i++)
            {
                // Generic joysticks can start the game only while the Xbox wrapper is off.
                if (timer > buttonActivationDelay && !xboxWrapper.on() && characterInput.AnyActionButton(i))
                {
                    gameData.Instance.activePlayerIDs.Clear();
                    gameData.Instance.activePlayerIDs.Add(i);
                    startGame();
                }
            }



            //start with any key
            if (timer > buttonActivationDelay && characterInput.AnyActionButton(characterInput.ID_RANGE_KEYBOARD))
            {
                gameData.Instance.activePlayerIDs.Clear();
                gameData.Instance.activePlayerIDs.Add(1);
                startGame();
            }

            if (timer > buttonActivationDelay && Input.GetKey("escape"))
            {
                quitGame();
            }

        }
	}

    void quitGame() 
    {
        Debug.Log("quit application");
        Application.Quit();
        Process.GetCurrentProcess().Kill();
    }

    void startGame()
    {
        // A second start, such as two inputs in one frame, would add the transition event again.
        if (isTransitioning) { return; }
        introBook.GetComponent<Animation>().Play("book_close");
        introBook.GetComponent<Rigidbody>().isKinematic = false;

        // With SKIP_TITLE the level load is requested right away, before the clip check below
        // runs.
        if(gameData.Instance.SKIP_TITLE)
        {
            transitionToLevel();
        }

        if (GetComponent<Animation>()["Take 001"])
        {
            SoundScript.triggerAttached("START", gameObject);

            isTransitioning = true;
            //transition into level one.
            otherText.enabled = false;
            version.enabled = false;

            // The event calls transitionToLevel when the clip reaches its end; the isTransitioning
            // guard keeps it from being added twice.
            AnimationEvent transitionEvent = new AnimationEvent();
            transitionEvent.functionName = "transitionToLevel";
            transitionEvent.time = GetComponent<Animation>()["Take 001"].clip.length;
            GetComponent<Animation>()["Take 001"].clip.AddEvent(transitionEvent);

            GetComponent<Animation>().Play("Take 001");
        }
        else
        {
            transitionToLevel();
        }
    }

    public void transitionToLevel()
    {
        statKeeper.Instance.stats[statKeeper.TYPE.TIME_SURVIVED].startTime = Time.time;
        if (gameData.Instance.ERASE_SAVES)
        {
            gameData.Instance.gotoLevel(1, false, true);
        }
        else
        {
            gameData.Instance.gotoLevel(1, true, false);
        }
    }
}
