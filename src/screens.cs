/*
 * Computes each player's view rectangle in normalized 0 to 1 coordinates from the player count in
 * gameData.Instance.playerList. getScreen gives the final split: halves for two players, thirds
 * for three and quadrants for four. getInitialScreen gives zero-width rectangles at matching
 * horizontal positions. Counts outside 1 to 4 fall back to a full-screen rectangle.
 */
using UnityEngine;

public class screens
{
    private static screens instance = null;

    public screens()
    {

    }

    public static screens Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new screens();
            }
            return instance;
        }
    }

    public Rect getScreen(int index)
    {
        int numPlayers = gameData.Instance.playerList.Count;
        // delta is 0, so every + delta and - delta term leaves the rectangle unchanged.
        float delta = 0;

        switch (numPlayers)
        {
            case 1:
                //full screen
                return new Rect(0f, 0f, 1f, 1f);
            case 2:
                if (index == 0)
                    return new Rect(0f, 0, 0.5f, 1f);
                else
                    return new Rect(0.5f + delta, 0, 0.5f, 1f);
            case 3:
                // Only lower indices are checked explicitly and any other index takes the final
                // branch, so an index at or above the player count maps to the last slot.
                if (index == 0)
                    return new Rect(0f, 0, 0.33333333f, 1f);
                else if (index == 1)
                    return new Rect(0.33333333f + delta, 0, 0.33333333f - delta, 1f);
                else
                    return new Rect(0.66666667f + delta, 0, 0.33333333f - delta, 1f);
            case 4:
                // Quadrants go (0,0), (0.5,0), (0.5,0.5), (0,0.5), so indices 0 to 3 run around
                // the square rather than row by row.
                if (index == 0)
                {
                    return new Rect(0f, 0f, 0.5f, 0.5f);
                }
                else if (index == 1)
                {
                    return new Rect(0.5f + delta, 0f, 0.5f, 0.5f);
                }
                else if (index == 2)
                {
                    return new Rect(0.5f + delta, 0.5f + delta, 0.5f, 0.5f);
                }
                else
                {
                    return new Rect(0f, 0.5f + delta, 0.5f, 0.5f);
                }
        }

        //default
        return new Rect(0f, 0f, 1f, 1f);
    }

    public Rect getInitialScreen(int index)
    {
        int numPlayers = gameData.Instance.playerList.Count;
        float delta = 0;

        switch (numPlayers)
        {
            case 1:
                //full screen
                return new Rect(0f, 0f, 1f, 1f);
            case 2:
                // Width is zero and x sits at the outer edge of the final view, 0 for index 0 and
                // 1 for index 1, while the height matches getScreen.
                if (index == 0)
                    return new Rect(0f, 0f, 0f, 1f);
                else
                    return new Rect(1f, 0f, 0f, 1f);
            case 3:
                if (index == 0)
                    return new Rect(0f, 0f, 0f, 1.0f);
                else if (index == 1)
                    return new Rect(0.5f, 0f, 0f, 1.0f);
                else
                    return new Rect(1f, 0f, 0f, 1.0f);
            case 4:
                if (index == 0)
                {
                    return new Rect(0f, 0f, 0f, 0.5f);
                }
                else if (index == 1)
                {
                    return new Rect(1f, 0f, 0f, 0.5f);
                }
                else if (index == 2)
                {
                    return new Rect(1f, 0.5f + delta, 0f, 0.5f);
                }
                else
                {
                    return new Rect(0f, 0.5f + delta, 0f, 0.5f);
                }
        }

        //default
        return new Rect(0f, 0f, 1f, 1f);
    }
}
