using Rewired;
using UnityEngine;

public class movement : MonoBehaviour
{
    public Player player;
    public bool canMove;
    public bool canRotate = true;
    public bool isMLAgent;
    public float speed = 5f;

    // Update is called once per frame
    void Update()
    {
        //The pin in the scene has no player: it hands new players to mainControls
        if (player == null)
        {
            if (!isMLAgent)
            {
                JoinPlayers();
            }
            return;
        }

        if (player.GetButtonDown("Start"))
        {
            PressStart();
        }
        //'A' moves the tutorial on
        if (player.GetButtonDown("UISubmit") && mainControls.mainController.gameState == "tutorial")
        {
            tutorialManager.tutorialManagment.TutorialProgress();
        }

        Vector2 stick = new Vector2(player.GetAxis("MoveHorizontal"), player.GetAxis("MoveVertical"));
        if (canMove)
        {
            GetComponent<Rigidbody2D>().velocity = stick * speed;
        }
        //Face the way the stick points
        if (canRotate && stick.magnitude > mainControls.mainController.stickDeadZone)
        {
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(stick.y, stick.x) * Mathf.Rad2Deg - 90);
        }
    }

    //Any player not yet on a pin joins by pressing a button
    void JoinPlayers()
    {
        foreach (Player newPlayer in ReInput.players.Players)
        {
            if (newPlayer.GetAnyButtonDown() && !mainControls.mainController.players.Exists(pin => pin.GetComponent<movement>().player == newPlayer))
            {
                mainControls.mainController.CreatePlayer(newPlayer, false);
            }
        }
    }

    //Start begins the game, or leaves the results
    void PressStart()
    {
        mainControls controls = mainControls.mainController;
        switch (controls.gameState)
        {
            case "gettingReady":
                if (controls.players.Count >= 2)
                {
                    controls.StartCoroutine(controls.SetGameState("startingGame"));
                }
                break;
            case "targetSmashWaiting":
                controls.StartCoroutine(controls.SetGameState("targetSmashGame"));
                break;
            case "results":
                controls.StartCoroutine(controls.SetGameState("gameSettings"));
                break;
            case "targetSmashResults":
                controls.StartCoroutine(controls.SetGameState("targetSmashSelect"));
                break;
        }
    }
}
