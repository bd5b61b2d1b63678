/*
 * Times a Target Smash level from StartTargetSmash until every target in targetChildList is
 * inactive, writing the clock and the hit count to targetSmashUI each frame. A run that beats
 * bestTime stores it and reports it to mainControls, and every finished run then moves the game to
 * the results state. SetMedalUI compares bestTime with the level's medal thresholds for the level
 * select.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class targetManager : MonoBehaviour
{
    public List<GameObject> targetChildList = new List<GameObject>();
    /// <summary>
    /// Infinity means no run yet: TimeDisplay shows it blank and no medal threshold matches it.
    /// </summary>
    public float bestTime = Mathf.Infinity;

    [Header("Medal Times")]
    public float gold;
    public float silver;
    public float bronze;

    private float clock;
    private bool running;

    // Update is called once per frame
    void Update()
    {
        if (!running)
        {
            return;
        }
        clock += Time.deltaTime;
        // A target disables itself when the puck strikes it, so inactive items count as hits; an
        // empty list gives 0 == 0 and ends the run on its first frame.
        int targetsHit = targetChildList.FindAll(item => !item.activeSelf).Count;
        mainControls.mainController.targetSmashUI.GetComponentsInChildren<Text>()[3].text = clock.ToString("00.00");
        mainControls.mainController.targetSmashUI.GetComponentsInChildren<Text>()[0].text = targetsHit.ToString();

        //The last target is gone
        if (targetsHit == targetChildList.Count)
        {
            running = false;
            // Strictly less, so tying the best time reports nothing.
            if (clock < bestTime)
            {
                bestTime = clock;
                mainControls.mainController.UpdateHighScoreTS(bestTime);
            }
            StartCoroutine(mainControls.mainController.SetGameState("targetSmashResults"));
        }
    }

    public void StartTargetSmash()
    {
        clock = 0;
        running = true;
        mainControls.mainController.targetSmashUI.GetComponentsInChildren<Text>()[4].text = TimeDisplay(bestTime);
    }

    public void UpdateMaxTargetsUI()
    {
        mainControls.mainController.targetSmashUI.GetComponentsInChildren<Text>()[1].text = targetChildList.Count.ToString();
    }

    //Shows the best time and the medal it earns on the level select
    public void SetMedalUI()
    {
        string medal = "";
        // Thresholds are checked best first, and ties go to the better medal. For example,
        // bestTime 7 with gold 5 and silver 8 gives SILVER.
        if (bestTime <= gold)
        {
            medal = "GOLD";
        }
        else if (bestTime <= silver)
        {
            medal = "SILVER";
        }
        else if (bestTime <= bronze)
        {
            medal = "BRONZE";
        }
        mainControls.mainController.levelSelectTSUI.GetComponentsInChildren<Text>()[0].text = TimeDisplay(bestTime);
        mainControls.mainController.levelSelectTSUI.GetComponentsInChildren<Text>()[1].text = medal;
    }

    //Blank while there is no best time
    string TimeDisplay(float time)
    {
        return float.IsPositiveInfinity(time) ? "" : time.ToString("00.00");
    }
}
