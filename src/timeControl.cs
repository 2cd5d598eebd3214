/*
 * Drives Unity's global time scale. Start sets normal speed and publishes Instance, and
 * triggerSlowdown restarts a timer. Each frame, Update picks one of paused, curve-driven slowdown
 * or normal speed, and pause takes priority.
 */
using UnityEngine;

public class timeControl : MonoBehaviour
{
    private float NORMAL_TIME = 0.01f;
    private float SLOW_TIME = 0.002f;

    public static bool paused = false;

    float timer = -10;

    public AnimationCurve slowdownButton;

    public static timeControl Instance = null;
    void Start()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = NORMAL_TIME;

        Instance = this;
    }

    public void triggerSlowdown()
    {
        timer = 0;
    }

    void Update()
    {
        if (paused)
        {
            Time.timeScale = 0;
            Time.fixedDeltaTime = NORMAL_TIME;
        }
        else if (timer >= 0)
        {
            // Time.deltaTime is itself scaled, so the timer advances more slowly while the curve
            // keeps time slow; -10 marks the timer as idle.
            timer += Time.deltaTime / 1.0f;
            Time.timeScale = slowdownButton.Evaluate(timer);
            Time.fixedDeltaTime = SLOW_TIME;

            if (timer > 1.0f)
            {
                timer = -10;
            }
        }
        else
        {
            Time.timeScale = 1f;
            Time.fixedDeltaTime = NORMAL_TIME;
        }
    }
}
