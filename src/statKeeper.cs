/*
 * Keeps one statisticItem per statistic kind in a dictionary keyed by TYPE, each created with its
 * display label and the way it is updated and printed. Instance creates the shared object on first
 * access, and resetAll clears every item's values while keeping the labels and kinds.
 */
using UnityEngine;
using System.Collections.Generic;

public class statKeeper
{
    public enum TYPE { KILLED_BY, FLOOR_NUMBER, TIME_SURVIVED, SHOTS_FIRED, TRAPS_DISARMED, BOOKS_READ, MARKS_MADE, SPECIAL_MARKS_MADE, RANDOM }
    public Dictionary<TYPE, statisticItem> stats;

    private static statKeeper instance = null;

    /// <summary>
    /// The constructor is public, so new statKeeper() gives a separate table that the Instance
    /// object does not see.
    /// </summary>
    public statKeeper()
    {
        stats = new Dictionary<TYPE, statisticItem>();

        stats.Add(TYPE.KILLED_BY, new statisticItem("Killed by", statisticItem.TYPE.OVERWRITE_TEXT));
        stats.Add(TYPE.FLOOR_NUMBER, new statisticItem("On floor", statisticItem.TYPE.OVERWRITE_TEXT));
        stats.Add(TYPE.TIME_SURVIVED, new statisticItem("after ", statisticItem.TYPE.TIMEKEEP));
        stats.Add(TYPE.SHOTS_FIRED, new statisticItem("Shots fired: ", statisticItem.TYPE.INCREMENTAL_INT));
        stats.Add(TYPE.TRAPS_DISARMED, new statisticItem("Traps disarmed: ", statisticItem.TYPE.INCREMENTAL_INT));
        stats.Add(TYPE.BOOKS_READ, new statisticItem("Books read: ", statisticItem.TYPE.INCREMENTAL_INT));
        stats.Add(TYPE.MARKS_MADE, new statisticItem("Chalk marks made: ", statisticItem.TYPE.INCREMENTAL_INT));
        stats.Add(TYPE.SPECIAL_MARKS_MADE, new statisticItem("Special marks made: ", statisticItem.TYPE.INCREMENTAL_INT));
        // The title is empty because a RANDOM_INT item prints a label from randomIncStat instead.
        stats.Add(TYPE.RANDOM, new statisticItem(string.Empty, statisticItem.TYPE.RANDOM_INT));
    }

    public void resetAll()
    {
        Debug.Log("--- reset stats ---");
        foreach (TYPE type in stats.Keys)
        {
            // Only each item's values change, not the dictionary, so resetting inside the Keys
            // loop is allowed.
            stats[type].reset();
        }
    }

    public static statKeeper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new statKeeper();
            }
            return instance;
        }
    }

    public static string randomIncStat()
    {
        string[] outcomes = new string[] {"Number of paintings that watched you",
        "Number of minutes wasted on tomfoolery",
"Number of ghosts you amused",
"Number of mice scared into hiding",
"Number of good intentions gone awry",
"Number of nails nervously bitten",
"Number of good ideas scuppered",
"Number of fine cheeses smelt",
"Number of times you wished you had a nice clean towel",
"Number of times you marvelled at the castle's fine workmanship",
"Number of times spent being cowardly & yellow bellied",
"Number of plans scuppered",
"Number of hair raising moments",
"Number of peaceful moments",
"Number of unfortunate accidents",
"Number of cases of mistaken identity",
"Number of spirits disturbed",
"Number of thoughts of treacherous conduct" };

        // Random.Range with int arguments excludes the maximum, so any of the 18 labels, index 0
        // to 17, can be chosen.
        return outcomes[Random.Range(0, outcomes.Length)];
    }
}
