using UnityEngine;

public class triggeredSubtitleScript : MonoBehaviour {
    public bool trigger = false;

    public GUIStyle textGUIStyle;

    private float timer = 0;
    private int lastFrame = -1;
    
	// Use this for initialization
	void Start () {
	
	}

    void OnGUI() 
    {
        //trigger if needs be
        if (((trigger && timer <= 0f) || timer > 0) && lastFrame != Time.frameCount)
        {
            // OnGUI can run more than once per frame, so the timer advances only on its first call.
            lastFrame = Time.frameCount;
            timer += Time.deltaTime;
        }

        if (timer > 0)
        {
            //might need to clear trigger, since it doesn't get set back
            //to false on its own
            trigger = false;

            /* How to fade text in and out, without bringing it too high */
            /* Not important, just neat */
            float alpha = 0.3f;
            const float maxAlpha = 0.3f;
            // Timeline: fade in over 0-1, hold 1-3, fade out 3-5; at 4 alpha is 0.3*0.5 = 0.15.
            if (timer < 1)
            {
                //fade in
                alpha = maxAlpha * timer;
            }
            else if (timer > 3)
            {
                //fade out
                alpha = maxAlpha * Mathf.Max(0, 1 + (3-timer) / 2f);
            }
            else
            {
                alpha = maxAlpha;
            }
            textGUIStyle.normal.textColor = new Color(1, 1, 1, alpha);

            //always in middle
            int centerx = Screen.width / 2;
            
            // 1200x200 box centred horizontally at the top of the screen.
            GUI.Box(
                new Rect(centerx - 600, 0, 1200, 200), 
                "YOU FOUND THE WAY UP", 
                textGUIStyle);

            if (timer > 5)
            {
                timer = 0;
            }
        }
    }
}
