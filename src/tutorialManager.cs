/*
 * Runs a staged tutorial through a static instance that is set in Awake and reached as
 * tutorialManagment. Update starts stage 1 once the controller is in the tutorial state and has a
 * player. From stage 2 on, it adds a ball whenever there are more players than balls.
 * SetTutorialState writes each stage's text into the tutorial UI and changes the music,
 * TutorialProgress advances one stage, and stage 6 closes the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class tutorialManager : MonoBehaviour
{
    public static tutorialManager tutorialManagment;
    public int tutorialState;
    public int tutorialScore;

    private void Update()
    {
        // Checking tutorialState == 0 makes this fire only once, because SetTutorialState(1) moves
        // the state off 0.
        if (mainControls.mainController.gameState == "tutorial" &&  tutorialState == 0 && mainControls.mainController.players.Count > 0)
        {
            SetTutorialState(1);
            musicManager.musicManagement.StartTutorial();
        }


        //allows for new player joining the tutorial
        if (mainControls.mainController.players.Count > mainControls.mainController.balls.Count && tutorialState >= 2 && mainControls.mainController.gameState == "tutorial")
        {
            //Increase ball count to match players
            mainControls.mainController.balls.Add(Instantiate(mainControls.mainController.ballPrefab, new Vector3(Random.Range(-1f, 1f),Random.Range(-1f, 1f)), transform.rotation));
        }
    }

    private void Awake()
    {
        // Each Awake overwrites the static, so the instance that woke most recently is the one
        // other scripts reach.
        tutorialManagment = this;
    }


    public void SetTutorialState(int state)
    {
        tutorialState = state;
        // Unlisted states, such as 0 or anything above 6, only store the number.
        switch (tutorialState)
        {
            default:
                break;
            case 1:
                // Text index 1 is the instruction line. Stage 5 also writes indices 2 and 3, so
                // tutorialUI needs at least four Text components in its hierarchy, in this order.
                mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[1].text = "Use Left Stick to move your pin";
                musicManager.musicManagement.SetMusic("tutorialFirst");
                break;
            case 2:
                mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[1].text = "Scoop up the puck with the sides of your pin";
                //Spawn ball
                mainControls.mainController.balls.Add(Instantiate(mainControls.mainController.ballPrefab));
                break;
            case 3:
                mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[1].text = "Maintain circular motion to control the puck";
                musicManager.musicManagement.SetMusic("tutorialSecond");
                break;
            case 4:
                mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[1].text = "Turn quickly to launch the puck";
                break;
            case 5:
                mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[1].text = "Sink the puck into the opposing teams goals to score";
                mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[2].text = "Press 'A' to end the tutorial";
                // This object's first child is switched on only at stage 5, together with the
                // score label.
                transform.GetChild(0).gameObject.SetActive(true);
                mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[3].text = tutorialScore.ToString();
                musicManager.musicManagement.SetMusic("tutorialThird");
                break;
            case 6:
                mainControls.mainController.tutorialUI.SetActive(false);
                // Writing 0 to runTutorial, both in PlayerPrefs and on the controller, marks the
                // tutorial as finished.
                PlayerPrefs.SetInt("runTutorial", 0);
                mainControls.mainController.runTutorial = 0;
                musicManager.musicManagement.SetMusic("main");
                // SetGameState is a coroutine, so it has to be started here; ChangeMap(1) runs at
                // once and does not wait for it to finish.
                StartCoroutine(mainControls.mainController.SetGameState("mainMenu"));
                mainControls.mainController.ChangeMap(1);
                break;
        }
    }

    public void TutorialProgress()
    {
        SetTutorialState(tutorialState + 1);
    }

    public void IncreaseScore()
    {
     
        tutorialScore++;
        // Writes to the same Text index 3 that stage 5 uses for the score.
        mainControls.mainController.tutorialUI.GetComponentsInChildren<Text>()[3].text = tutorialScore.ToString();
        
    }
}
