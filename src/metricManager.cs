using UnityEngine;

public class metricManager : MonoBehaviour {

    static metricManager instance;

    public static string curLvl = string.Empty;

    //Get an instance of the metricManager script in the scene
    public static metricManager GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType(typeof(metricManager)) as metricManager;
            if (!instance)
                Utils.GlobalUtils.DebugLogError("There needs to be one active metricManager script on a GameObject in your scene.");
        }
        return instance;
    }

    /// <summary>
    /// Metric for when game starts
    /// </summary>
    public static void StartGame()
    {
    }

    /// <summary>
    /// Metric for when you resume the game from escape menu or quick play menu
    /// </summary>
    /// <param name="lvlNum">the current level number</param>
    public static void ContinueGame(int lvlNum)
    {
        string lvlName = string.Empty;

        if (lvlNum < Application.levelCount - 1)
        {
            if (lvlNum < 10)
            {
                lvlName = ("LVL_0" + lvlNum);
            }
            else
            {
                lvlName = ("LVL_" + lvlNum);
            }
            Utils.GlobalUtils.DebugLog("Continued " + lvlName);
        }
        else
        {
            Utils.GlobalUtils.DebugLog("Continued Credits");
        }

    }

    /// <summary>
    /// Metric for when a level starts
    /// </summary>
    /// <param name="lvlName">The current level name</param>
    public static void LevelStarted(string lvlName)
    {
        curLvl = lvlName;
    }

    /// <summary>
    /// Metric for when Osy dies
    /// </summary>
    /// <param name="causeOfdeath">The name of what killed Osy.</param>
    /// <param name="position">The position of where Osy died</param>
    public static void OsyDied(string causeOfdeath, Vector3 position)
    {
        Utils.GlobalUtils.DebugLog("metric Osy Died:" + causeOfdeath + " / Death Position: ( " + position.x + " , " + position.z + " )");
    }

    /// <summary>
    /// Metric for when you complete a level
    /// </summary>
    /// <param name="finTime">The time it took to complete the level</param>
    public static void CompletedLevel(float finTime)
    {
        Utils.GlobalUtils.DebugLog("metric Finish Time:" + finTime + " / Current Level " + curLvl);
    }

    /// <summary>
    /// Metric for when a star is collected. 
    /// </summary>
    /// <param name="starTimer">the time at point of collection</param>
    /// <param name="coinPos">The position of which the star was collected.</param>
    public static void CollectedStar(float starTimer, Vector3 coinPos)
    {
        string posTxt = string.Empty;
        posTxt = "Collected Star: ( " + coinPos.x + " , " + coinPos.z + " )"; ;
        Utils.GlobalUtils.DebugLog("metric Star Time:" + starTimer + " / " + posTxt + " / curLevel" +curLvl);
    }
}
