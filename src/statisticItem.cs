/*
 * Holds one statistic's label plus a count, a text, or start and end times, and formats it
 * according to its kind; reset clears the values but keeps the title and type.
 */
using UnityEngine;

public class statisticItem
{
    public enum TYPE { INCREMENTAL_INT, OVERWRITE_TEXT, TIMEKEEP , RANDOM_INT }
    public TYPE type;
    public string title;
    public int number;
    public string text;
    public float startTime;
    public float endTime;

    public statisticItem(string _title, TYPE _type)
    {
        type = _type;
        title = _title;

        reset();
    }

    public void reset()
    {
        number = 0;
        startTime = 0;
        endTime = 0;
        text = string.Empty;
    }

    public string outputString()
    {
        switch (type)
        {
            case TYPE.INCREMENTAL_INT:
                return title + number;
            case TYPE.OVERWRITE_TEXT:
                return title + " " + text;
            case TYPE.TIMEKEEP:
                System.TimeSpan ts = System.TimeSpan.FromSeconds( endTime - startTime );
                // Prints only nonzero units, each pluralised above one: 3725 seconds gives "after
                // 1 hour 2 minutes 5 seconds ". TimeSpan.Hours stays below 24, so whole days are
                // not shown.
                return title + (ts.Hours > 0 ? ts.Hours + " hour" + (ts.Hours > 1 ? "s " : " ") : string.Empty) + (ts.Minutes > 0 ? ts.Minutes + " minute" + (ts.Minutes > 1 ? "s " : " ") : string.Empty) + (ts.Seconds > 0 ? ts.Seconds + " second" + (ts.Seconds > 1 ? "s " : " ") : string.Empty);
            case TYPE.RANDOM_INT:
                // Picks a new random label on each call, so the same item can print different
                // text.
                return statKeeper.randomIncStat() + ": " + number;
            default:
                return string.Empty;
        }
    }
}
