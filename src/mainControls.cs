/*
 * Runs the game's top-level flow as a state machine keyed by the gameState string. Update polls
 * the Rewired system player: menu states go to CheckMenuControls, and a press on the title screen
 * leads to the main menu or the tutorial. The stick moves a highlight through SetUISelectedGS,
 * SetUISelectedMM or SetUISelectedTS, and left and right edit values through SendUIMessage and
 * SendTSUIMessage. SetGameState stores the new state, hides every UI set and shows what that state
 * needs. CreatePlayer spawns players in a way that depends on the current state, and ScoreGoal or
 * Timer end a match through DisplayWinner.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start needs at least one AudioSource on this object, because it treats the first one as the
/// music.
/// </summary>
public class mainControls : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach this instance; if several instances exist, the last
    /// one to wake is kept.
    /// </summary>
    public static mainControls mainController;

    [Header("Canvas Stuff")]
    public GameObject menuBorder;
    public Canvas mainCanvas;

    //UI Sets
    [Header("UI Sets")]
    public GameObject titleScreenUI;
    /// <summary>
    /// TurnOffAllUI switches off every one of these roots, so each SetGameState case can turn on
    /// just the sets its state needs.
    /// </summary>
    public GameObject mainMenuUI;
    /// <summary>
    /// Its child Text components are reached by index through GetComponentsInChildren: 0 and 1 are
    /// team scores, 2 is the countdown, 6 the winner text and 7 the prompt under it. Reordering its
    /// children changes which label each write hits.
    /// </summary>
    public GameObject inGameUI;
    /// <summary>
    /// Text 0 holds the join prompt and Text 1 holds the waiting message or the start prompt.
    /// </summary>
    public GameObject playerJoinUI;
    public GameObject gameSettingsUI;
    public GameObject tutorialUI;
    public GameObject targetSmashUI;
    public GameObject levelSelectTSUI;
    public GameObject resultsTSUI;
    public Camera mainCamera;


    //Selection
    [Header("UI Selection Lists")]
    public GameObject[] gameSettingsElements = new GameObject[5];
    /// <summary>
    /// Indices 0 to 2 form a top row moved through with left and right, and index 3 is a single
    /// bottom entry. SetUISelectedMM depends on this layout and needs at least four items.
    /// </summary>
    public GameObject[] mainMenuElements = new GameObject[4];
    /// <summary>
    /// SetUISelectedTS wraps over this array using its real Length, so the size set in the
    /// Inspector decides how many entries there are.
    /// </summary>
    public GameObject[] targetSmashSettingsElements = new GameObject[3];

    //Selected UI items
    private struct UISelection
    {
        /// <summary>
        /// The highlighted entry. The submit handler switches on its name, so it must match the
        /// element at arrayPos when a Set method returns.
        /// </summary>
        public GameObject gameObject;
        /// <summary>
        /// Index into the element array that matches this selection.
        /// </summary>
        public int arrayPos;
    }
    /// <summary>
    /// Start points each selection at element 0, and SetGameState resets it to element 1 when its
    /// screen opens.
    /// </summary>
    private UISelection gameSettingsSelectedUI;
    private UISelection mainMenuSelectedUI;
    private UISelection targetSmashSelectedUI;
    /// <summary>
    /// Last top-row index (0 to 2) chosen on the main menu, so moving up from the bottom entry goes
    /// back to it.
    /// </summary>
    private int lastTopRowMM = 1;

    //UI colors
    [HideInInspector]
    public Color selectedColorUI;
    [HideInInspector]
    public Color notSelectedColorUI;

    //Game State
    [Header("Timers Displays")]
    public Text timerDisplayRight;
    public Text timerDisplayLeft;
    [Header("Game Variables")]
    public int runTutorial;
    public float gameTime = 0;
    /// <summary>
    /// Every branch in Update, CheckMenuControls, CreatePlayer and SetGameState compares this
    /// string exactly; a value no case names does nothing there.
    /// </summary>
    public string gameState;
    /// <summary>
    /// Goal count for score mode, kept between 1 and 100 by ChangeTimeScore.
    /// </summary>
    public int scoreTo = 5;
    /// <summary>
    /// Length of a time-mode match in minutes, changed in half-minute steps and kept between 0.5
    /// and 60.
    /// </summary>
    public float timeLimit = 1.0f;
    /// <summary>
    /// 0 is score mode and 1 is time mode; ChangeGameMode wraps between the two.
    /// </summary>
    public int gameMode = 0;
    /// <summary>
    /// How far a UI axis must be pushed, either way, before a menu move counts.
    /// </summary>
    public float stickDeadZone = 0.6f;
    /// <summary>
    /// Seconds left in time mode, counted down by Timer.
    /// </summary>
    public int timeRemaining;

    //Rewired
    public Rewired.Player sysPlayer;

    //UIStickMovement
    private bool lastStatusHorizontalUI = false;
    /// <summary>
    /// While set, these latches block more moves on their axis. CheckMenuControls sets one on each
    /// move and a coroutine clears it after 0.2 seconds, so a held stick repeats about five times a
    /// second.
    /// </summary>
    private bool lastStatusVerticalUI = false;

    //Divers Managers
    [Header("Map Management Things")]
    public GameObject mapManager;
    /// <summary>
    /// Versus maps that ChangeMap cycles through; CreatePlayer reads a SpawnLocations component
    /// from the selected one.
    /// </summary>
    public GameObject[] maps = new GameObject[11];
    public GameObject tutorialMap;
    public int map;

    //Target Smash Vars
    [Header("Target Smash")]
    public GameObject targetSmashMaster;
    /// <summary>
    /// Each level needs SpawnLocations and targetManager components. targetSmashMap indexes them
    /// and, as a string, is also the PlayerPrefs key for that level's best time.
    /// </summary>
    public GameObject[] targetSmashMaps = new GameObject[1];
    public int targetSmashMap;

    //Game Sounds
    [SerializeField]
    private AudioSource menuMove;

    //Game Prefabs
    [Header("Prefabs")]
    public GameObject playerObject;
    public GameObject ballPrefab;

    //Score
    [Header("GameObject Lists")]
    public List<GameObject> players = new List<GameObject> { };
    /// <summary>
    /// Both lists own the objects they hold. players.Count gives the next joiner's number, and
    /// DestroyAllPlayers and DestroyAllBalls destroy the objects and empty the lists.
    /// </summary>
    public List<GameObject> balls = new List<GameObject> { };

    [Header("Score")]
    public int[] teamScore = new int[2];

    //PlayerSpawning
    [Header("Spawn Positioning")]
    public float spawnOffsetX;
    /// <summary>
    /// Extra sideways spacing the tutorial applies once two players exist; SetGameState resets
    /// spawnOffsetX to 0.
    /// </summary>
    public float maxOffsetX = 2.4f;

    //Colors
    [Header("Color Scheme")]
    public Color[] colorSet = new Color[7];

    /// <summary>
    /// Runs after Awake, so colours and sysPlayer are ready. It sets the title state directly
    /// without SetGameState, so the UI left active in the scene stays on screen until the first
    /// state change.
    /// </summary>
    void Start()
    {
        //If we're not going to run the tutorial, start the music
        runTutorial = PlayerPrefs.GetInt("runTutorial", 1);
        // The flag defaults to 1 when the key is missing, so on a first launch the music stays
        // muted and the first button press starts the tutorial.
        if (runTutorial != 1) {
            // The first AudioSource is the music; menu sounds come from the separately serialized
            // menuMove source.
            GetComponents<AudioSource>()[0].mute = false;
            GetComponents<AudioSource>()[0].Play();
        }

        gameState = "titleScreen";

        //Set the cursor to not visible
        Cursor.visible = false;

        //Setup UI Important Object Valules
        gameSettingsSelectedUI.gameObject = gameSettingsElements[0];
        gameSettingsSelectedUI.arrayPos = 0;
        
        mainMenuSelectedUI.gameObject = mainMenuElements[0];
        mainMenuSelectedUI.arrayPos = 0;

        targetSmashSelectedUI.gameObject = targetSmashSettingsElements[0];
        targetSmashSelectedUI.arrayPos = 0;


        //Clear the players
        players.Clear();
    }

    /// <summary>
    /// Awake runs before Start on objects loaded with the scene, so mainController and sysPlayer
    /// already exist when other scripts read them in their Start.
    /// </summary>
    void Awake()
    {
        //Get the system player
        sysPlayer = ReInput.players.GetSystemPlayer();

        //Set the main controller reference
        mainController = this;

        //Set the colors in the colorSet array
        colorSet[0] = new Color32(0xFF, 0x2F, 0x21, 0xFF);
        // DisplayWinner reuses indices 0 and 1 through colorSet[playerNum - 1], and CreatePlayer
        // colours each player with colorSet[playerNum].
        colorSet[1] = new Color32(0x2D, 0x9B, 0xFF, 0xFF);
        colorSet[2] = new Color32(0xEF, 0x5F, 0x00, 0xFF);
        colorSet[3] = new Color32(0x5D, 0xDB, 0xF4, 0xFF);
        colorSet[4] = new Color32(0x14, 0x14, 0x14, 0xFF);
        // Index 4 is the camera background.
        mainCamera.backgroundColor = colorSet[4];
        colorSet[5] = new Color32(0xFF, 0x4C, 0x9F, 0xFF);
        // Index 5 is the highlight colour that the SetUISelected methods apply.
        selectedColorUI = colorSet[5];

        //Set the color of the UI for player 1 (red) and player 2 (blue)
        inGameUI.GetComponentsInChildren<Text>()[0].color = colorSet[0];
        inGameUI.GetComponentsInChildren<Text>()[1].color = colorSet[1];

    }

    // Update is called once per frame
    void Update()
    {
        //If we're on the settings screen of the mainmenu...
        if (gameState == "gameSettings" || gameState == "mainMenu" || gameState == "targetSmashSelect" || gameState == "onlineJoin" || gameState == "onlineGameSettings")
        {
            // CheckMenuControls only switches on gameSettings, mainMenu and targetSmashSelect, so
            // in the two online states it reacts to nothing.
            CheckMenuControls();
        }
        else if (sysPlayer.GetAnyButtonDown() && gameState == "titleScreen" && !sysPlayer.GetButton("Start ML"))
        {
            // Any button except Start ML leaves the title screen. While the tutorial flag is still
            // 1, that press opens the tutorial instead of the main menu.
            if (runTutorial != 1)
            {
                StartCoroutine(SetGameState("mainMenu"));
            }
            else
            {
                StartTutorial();
            }
        }
    }

    //Main menu and menu system (weird control for hit and miss stick)
    public void CheckMenuControls()
    {
        //Keyboard controls for all UI
        if (sysPlayer.GetAxis("UIVertical") >= stickDeadZone && !lastStatusVerticalUI)
        {
            // Up moves list selections by -1. On the main menu only the bottom entry (index 3)
            // reacts to up, so in the top row up neither moves nor sets the latch.
            switch (gameState) {
                case "gameSettings": 
                    SetUISelectedGS(-1);
                    lastStatusVerticalUI = true;
                    // Until the coroutine clears the latch, both directions on this axis are
                    // ignored.
                    StartCoroutine(AllowVerticalStickUI());
                    break;    
                case "mainMenu":
                    if (mainMenuSelectedUI.arrayPos == 3)
                    {
                        SetUISelectedMM("up");
                        lastStatusVerticalUI = true;
                        StartCoroutine(AllowVerticalStickUI());
                    }
                    break;
                case "targetSmashSelect":
                    SetUISelectedTS(-1);
                    lastStatusVerticalUI = true;
                    StartCoroutine(AllowVerticalStickUI());
                    break;
            }
        }
        else if (sysPlayer.GetAxis("UIVertical") <= -stickDeadZone && !lastStatusVerticalUI)
        {
            // Down moves list selections by +1. On the main menu SetUISelectedMM ignores down from
            // index 3, but the latch is still set.
            switch (gameState)
            {
                case "gameSettings": 
                    SetUISelectedGS(1);
                    lastStatusVerticalUI = true;
                    StartCoroutine(AllowVerticalStickUI());
                    break;
                case "mainMenu":
                    SetUISelectedMM("down");
                    lastStatusVerticalUI = true;
                    StartCoroutine(AllowVerticalStickUI());
                    break;
                case "targetSmashSelect":
                    SetUISelectedTS(1);
                    lastStatusVerticalUI = true;
                    StartCoroutine(AllowVerticalStickUI());
                    break;
            }
        }
        // Horizontal input is checked separately from vertical, so a diagonal can move the
        // selection and change a value in the same frame.
        if (sysPlayer.GetAxis("UIHorizontal") >= stickDeadZone && !lastStatusHorizontalUI)
        {
            switch (gameState)
            {
                // On game settings, left and right change the highlighted value instead of moving
                // the highlight.
                case "gameSettings":
                    SendUIMessage(1);
                    lastStatusHorizontalUI = true;
                    StartCoroutine(AllowHorizontalStickUI());
                    break;
                case "mainMenu":
                    SetUISelectedMM("right");
                    lastStatusHorizontalUI = true;
                    StartCoroutine(AllowHorizontalStickUI());
                    break;
                case "targetSmashSelect":
                    SendTSUIMessage(1);
                    lastStatusHorizontalUI = true;
                    StartCoroutine(AllowHorizontalStickUI());
                    break;
            }
        }
        else if (sysPlayer.GetAxis("UIHorizontal") <= -stickDeadZone && !lastStatusHorizontalUI)
        {
            switch (gameState)
            {
            case "gameSettings":
                SendUIMessage(-1);
                lastStatusHorizontalUI = true;
                StartCoroutine(AllowHorizontalStickUI());
                break;
            case "mainMenu":
                SetUISelectedMM("left");
                lastStatusHorizontalUI = true;
                StartCoroutine(AllowHorizontalStickUI());
                break;
            case "targetSmashSelect":
                    SendTSUIMessage(-1);
                lastStatusHorizontalUI = true;
                StartCoroutine(AllowHorizontalStickUI());
                break;
            }
        }

        //IF we find the submit key
        if (sysPlayer.GetButtonDown("UISubmit")) 
        {
            if (gameState == "mainMenu")
            {
                // The action is picked by the highlighted object's name, so renaming a menu object
                // in the scene cuts it off from its action.
                switch (mainMenuSelectedUI.gameObject.name)
                {
                    case "QuitButton":
                        PlayMenuMove();
                        // Application.Quit has no effect when running inside the Unity editor.
                        Application.Quit();
                        break;
                    case "Tutorial":
                        StartTutorial();
                        PlayMenuMove();
                        break;
                    case "Local":
                        StartCoroutine(SetGameState("gameSettings"));
                        PlayMenuMove();
                        break;
                    case "Map Editor":
                        // SetGameState has no case for mapEditor, so here only the state string
                        // changes.
                        StartCoroutine(SetGameState("mapEditor"));
                        PlayMenuMove();
                        break;
                    case "Target Smash":
                        StartCoroutine(SetGameState("targetSmashSelect"));
                        PlayMenuMove();
                        break;
                    default:
                        break;
                }    
            } else if (gameState == "gameSettings")
            {
                switch (gameSettingsSelectedUI.gameObject.name)
                {
                    case "PlayButton":
                        // gettingReady resets scores and input, then waits for players to join
                        // through CreatePlayer.
                        StartCoroutine(SetGameState("gettingReady"));
                        PlayMenuMove();
                        break;
                    case "BackButton":
                        StartCoroutine(SetGameState("mainMenu"));
                        PlayMenuMove();
                        break;
                    default:
                        break;
                }
            }
            else if (gameState == "targetSmashSelect")
            {
                switch (targetSmashSelectedUI.gameObject.name)
                {
                    case "PlayButton":
                        // targetSmashWaiting lets one player join before the run starts.
                        StartCoroutine(SetGameState("targetSmashWaiting"));
                        PlayMenuMove();
                        break;
                    case "BackButton":
                        StartCoroutine(SetGameState("mainMenu"));
                        PlayMenuMove();
                        break;
                    default:
                        break;
                }
            }
        }
        
        //If the player wants to leave the main menu
        if (sysPlayer.GetButtonDown("UICancel") && gameState == "mainMenu")
        {
            // Cancel is read only on the main menu; the other screens are left through their
            // BackButton.
            StartCoroutine(SetGameState("titleScreen"));
        }
    }

    //Create a new player (called from movement.cs)
    public void CreatePlayer(Player playerToMap, bool isML)
    {
        // Versus lobby: joiners take the map's spawn slots in order until maxPlayers is reached,
        // and later joins do nothing.
        if (gameState == "gettingReady")
        {
            // The SpawnLocations lists are copied to arrays on each call. playerNum indexes all
            // three, so each needs at least maxPlayers entries.
            int maxPlayers = maps[map].GetComponent<SpawnLocations>().maxPlayers;
            Vector3[] spawnLocations = maps[map].GetComponent<SpawnLocations>().spawnLocations.ToArray();
            Vector3[] spawnRotations = maps[map].GetComponent<SpawnLocations>().spawnRotations.ToArray();
            float[] spawnScale = maps[map].GetComponent<SpawnLocations>().spawnScale.ToArray();
            if (players.Count < maxPlayers)
            {
                GameObject playerInstance = Instantiate(playerObject);
                // Read before Add, so numbering starts at 0. With two players already in, the
                // newcomer is 2 and uses slot 2 and colorSet[2].
                int playerNum = players.Count;
                players.Add(playerInstance);
                playerInstance.transform.position = spawnLocations[playerNum];
                playerInstance.transform.rotation = Quaternion.Euler(spawnRotations[playerNum]);
                // The stored scale is doubled on every axis; a stored 0.5 gives a scale of 1.
                playerInstance.transform.localScale = 2 * new Vector3(spawnScale[playerNum], spawnScale[playerNum], spawnScale[playerNum]);

                // From the second player on, the lobby shows that the match can begin.
                if (playerNum >= 1)
                {
                    playerJoinUI.GetComponentsInChildren<Text>()[1].text = "Press Start To begin";
                }

                // When the last slot fills, the join prompt is cleared; with maxPlayers 4 that
                // happens at playerNum 3.
                if (playerNum == maxPlayers - 1)
                {
                    playerJoinUI.GetComponentsInChildren<Text>()[0].text = "";
                }
                // Binds this Rewired player to the new instance's movement script.
                playerInstance.GetComponent<movement>().player = playerToMap;
                try
                {
                    // Reading Renderer.material gives this renderer its own material copy, so the
                    // colour affects only this player.
                    playerInstance.GetComponent<SpriteRenderer>().material.color = colorSet[playerNum];
                }
                catch (System.Exception)
                {
                    throw;
                }
            }
        }
        //Target Smash
        else if (gameState == "targetSmashWaiting" && players.Count == 0)
        {
            // Needs an empty players list, so playerNum is 0 and spawn slot 0 is used.
            GameObject playerInstance = Instantiate(playerObject);
            int playerNum = players.Count;
            players.Add(playerInstance);
            playerInstance.GetComponent<movement>().player = playerToMap;
            // Slot 0 is where the player spawns; SetGameState puts the ball at slot 1 of the same
            // SpawnLocations.
            playerInstance.transform.position = targetSmashMaps[targetSmashMap].GetComponent<SpawnLocations>().spawnLocations[playerNum];
            playerInstance.transform.rotation = Quaternion.Euler(targetSmashMaps[targetSmashMap].GetComponent<SpawnLocations>().spawnRotations[playerNum]);
            // Rotation stays locked until the targetSmashGame countdown ends.
            playerInstance.GetComponent<movement>().canRotate = false;
   
            playerJoinUI.GetComponentsInChildren<Text>()[1].text = "Press Start To begin";
            playerJoinUI.GetComponentsInChildren<Text>()[0].text = "";
            try
            {
                playerInstance.GetComponent<SpriteRenderer>().material.color = colorSet[playerNum];
            }
            catch (System.Exception)
            {
                throw;
            }
        //Tutorial
        } else if (gameState == "tutorial") {
            // Tutorial joins have no cap. Each player starts at the prefab's own position,
            // mirrored for every second joiner.
            GameObject playerInstance = Instantiate(playerObject);
            int playerNum = players.Count;
            // The third and later joiners are pushed outward by maxOffsetX.
            if (playerNum >= 2)
            {
                spawnOffsetX = maxOffsetX;
            }
            players.Add(playerInstance);
            // Even totals after adding go to the mirrored side; for playerNum 1, (1 + 1) % 2 is 0.
            if ((playerNum + 1) % 2 == 0)
            {
                //Flip the player's x so they spawn on the other half. 
                playerInstance.transform.position = new Vector3(-playerInstance.transform.position.x, playerInstance.transform.position.y);
                playerInstance.transform.rotation = Quaternion.Euler(0, 0, 90);
                playerJoinUI.GetComponentsInChildren<Text>()[1].text = "Press Start To begin";
            }
            // Pushes the player away from the centre on its own side. With spawnOffsetX 2.4, x = 3
            // becomes 5.4 and x = -3 becomes -5.4; Mathf.Sign(0) is 1, so a player at 0 moves
            // right.
            playerInstance.transform.position = new Vector3(playerInstance.transform.position.x + Mathf.Sign(playerInstance.transform.position.x) * spawnOffsetX, playerInstance.transform.position.y);

            //Player can move if the player is not an ML Agent.
            if (!isML)
            { 
                playerInstance.GetComponent<movement>().player = playerToMap;
            } else {
                // ML agents get no Rewired player; the movement script is flagged as an agent
                // instead.
                playerInstance.GetComponent<movement>().isMLAgent = true;
            }

            //Set color of player if we're NOT in a tutorial
            if (gameState != "tutorial"){
                try
                {
                    playerInstance.GetComponent<SpriteRenderer>().material.color = colorSet[playerNum];
                }
                catch (System.Exception)
                {
                    throw;
                }
            } 
            //Let player move if we ARE in a tutorial
            else
            {
                playerInstance.GetComponent<movement>().canMove = true;
            }
        }
        //Allow ML to get into the game (just for now)
        if (gameState == "inGame" && isML)
        {
            int maxPlayers = maps[map].GetComponent<SpawnLocations>().maxPlayers;
            Vector3[] spawnLocations = maps[map].GetComponent<SpawnLocations>().spawnLocations.ToArray();
            Vector3[] spawnRotations = maps[map].GetComponent<SpawnLocations>().spawnRotations.ToArray();
            float[] spawnScale = maps[map].GetComponent<SpawnLocations>().spawnScale.ToArray();
            if (players.Count < maxPlayers)
            {
                GameObject playerInstance = Instantiate(playerObject);
                int playerNum = players.Count;
                players.Add(playerInstance);
                playerInstance.transform.position = spawnLocations[playerNum];
                playerInstance.transform.rotation = Quaternion.Euler(spawnRotations[playerNum]);
                playerInstance.transform.localScale = 2 * new Vector3(spawnScale[playerNum], spawnScale[playerNum], spawnScale[playerNum]);
                try
                {
                    playerInstance.GetComponent<SpriteRenderer>().material.color = colorSet[playerNum];
                }
                catch (System.Exception)
                {
                    throw;
                }
                // Agents can move at once, since there is no countdown on this path.
                playerInstance.GetComponent<movement>().canMove = true;
                playerInstance.GetComponent<movement>().isMLAgent = true;
            }
        }
    }

    //Switches to a new GameState
    public IEnumerator SetGameState(string changeStateTo)
    {

        // Set before the switch and before any yield. StartCoroutine runs the coroutine at once up
        // to its first yield, so a caller that reads gameState right after StartCoroutine sees the
        // new value.
        mainController.gameState = changeStateTo;

        //Everything we need to do to change to a [x] game state 
        switch (gameState)
        {
            case "titleScreen":
                TurnOffAllUI();
                titleScreenUI.SetActive(true);
                break;
            case "mainMenu":
                TurnOffAllUI();
                mainMenuUI.SetActive(true);
                menuBorder.SetActive(true);
                // Going back to the main menu hides the versus, tutorial and target smash worlds.
                mapManager.SetActive(false);
                tutorialMap.SetActive(false);
                targetSmashMaster.SetActive(false);

                // The old highlight is cleared first. Then arrayPos 1 with an empty change type
                // highlights entry 1 and stores it in lastTopRowMM.
                mainMenuSelectedUI.gameObject.GetComponent<Text>().color = notSelectedColorUI;
                mainMenuSelectedUI.arrayPos = 1;
                SetUISelectedMM("");
                DestroyAllBalls();
                DestroyAllPlayers();
                break;
            case "gameSettings":
                TurnOffAllUI();
                gameSettingsUI.SetActive(true);
                menuBorder.SetActive(false);
                mapManager.SetActive(true);
                
                gameSettingsSelectedUI.gameObject.GetComponent<Text>().color = notSelectedColorUI;
                // Moving by 0 from position 1 highlights element 1 and plays the menu sound.
                gameSettingsSelectedUI.arrayPos = 1;
                SetUISelectedGS(0);
                DestroyAllBalls();
                DestroyAllPlayers();
                break;
            case "tutorial":
                TurnOffAllUI();
                tutorialUI.SetActive(true);
                DestroyAllBalls();
                DestroyAllPlayers();
                // With spawnOffsetX at zero, the first two tutorial players spawn without extra
                // spacing.
                spawnOffsetX = 0;
                ReInput.Reset();
                // sysPlayer is fetched again after the reset instead of reusing the one from
                // Awake.
                sysPlayer = ReInput.players.GetSystemPlayer();
                // Adding -map - 1 always lands on -1, which ChangeMap wraps to the last map; with
                // 11 maps that is index 10.
                ChangeMap(-map - 1);
                break;
            case "gettingReady":
                // Clears the winner text (6) and its prompt (7) left from an earlier match.
                inGameUI.GetComponentsInChildren<Text>()[6].text = "";
                inGameUI.GetComponentsInChildren<Text>()[7].text = "";
                TurnOffAllUI();
                inGameUI.SetActive(true);
                playerJoinUI.SetActive(true);
                playerJoinUI.GetComponentsInChildren<Text>()[0].text = "Press any button to join";
                playerJoinUI.GetComponentsInChildren<Text>()[1].text = "Waiting for players...";
                // Scores go back to zero and are shown on labels 0 and 1.
                teamScore[0] = 0;
                teamScore[1] = 0;
                inGameUI.GetComponentsInChildren<Text>()[0].text = teamScore[0].ToString();
                inGameUI.GetComponentsInChildren<Text>()[1].text = teamScore[1].ToString();
                mainCamera.gameObject.GetComponent<debugCamera>().targeting = false;
                DestroyAllBalls();
                DestroyAllPlayers();
                spawnOffsetX = 0;
                ReInput.Reset();
                sysPlayer = ReInput.players.GetSystemPlayer();
                break;
            case "startingGame":
                TurnOffAllUI();
                inGameUI.SetActive(true);
                // A three-second countdown on label 2, one step per second, while players are
                // still frozen.
                inGameUI.GetComponentsInChildren<Text>()[2].text = "3";
                yield return new WaitForSeconds(1);
                inGameUI.GetComponentsInChildren<Text>()[2].text = "2";
                yield return new WaitForSeconds(1);
                inGameUI.GetComponentsInChildren<Text>()[2].text = "1";
                yield return new WaitForSeconds(1);
                // Time mode starts Timer alongside the match; score mode blanks both timer labels.
                if (gameMode == 1)
                {
                    StartCoroutine(Timer());
                } else
                {
                    timerDisplayLeft.text = "";
                    timerDisplayRight.text = "";
                }
                // One ball spawns at the prefab's position and goes into balls, so the next reset
                // destroys it.
                balls.Add(Instantiate(ballPrefab));
                inGameUI.GetComponentsInChildren<Text>()[2].text = "";
                for (int i = 0; i < players.Count; i++)
                {
                    // Players are unfrozen only here, after the countdown.
                    players[i].GetComponent<movement>().canMove = true;
                }
                // Moves on to inGame through a new coroutine; inGame has no case, so only the
                // string changes.
                StartCoroutine(SetGameState("inGame"));
                yield return null;
                break;
            // Brings back inGameUI with the winner text that DisplayWinner wrote.
            case "results":
                TurnOffAllUI();
                inGameUI.SetActive(true);
                break;
            case "targetSmashSelect":
                TurnOffAllUI();
                targetSmashUI.SetActive(true);
                levelSelectTSUI.SetActive(true);
                menuBorder.SetActive(false);
                targetSmashMaster.SetActive(true);

                targetSmashSelectedUI.gameObject.GetComponent<Text>().color = notSelectedColorUI;
                targetSmashSelectedUI.arrayPos = 1;
                SetUISelectedTS(0);
                // The selected level's targetManager refreshes its target count, best time and
                // medals; the best time defaults to infinity when the level has no PlayerPrefs
                // entry.
                targetSmashMaps[targetSmashMap].GetComponent<targetManager>().UpdateMaxTargetsUI();
                targetSmashMaps[targetSmashMap].GetComponent<targetManager>().bestTime = PlayerPrefs.GetFloat(targetSmashMap.ToString(), Mathf.Infinity);
                targetSmashMaps[targetSmashMap].GetComponent<targetManager>().SetMedalUI();
                DestroyAllBalls();
                DestroyAllPlayers();
                // Resets target smash labels 0, 3 and 4 to their starting text.
                targetSmashUI.GetComponentsInChildren<Text>()[0].text = "0";
                targetSmashUI.GetComponentsInChildren<Text>()[3].text = "00.00";
                targetSmashUI.GetComponentsInChildren<Text>()[4].text = "00.00";
                // Every target in every level is switched back on, so a new run starts with all
                // targets present.
                foreach(GameObject item in targetSmashMaps)
                {
                    foreach (GameObject child in item.GetComponent<targetManager>().targetChildList)
                    {
                        child.SetActive(true);
                    }
                }
                break;
            case "targetSmashWaiting":
                TurnOffAllUI();
                targetSmashUI.SetActive(true);
                playerJoinUI.SetActive(true);
                ReInput.Reset();
                sysPlayer = ReInput.players.GetSystemPlayer();
                break;
            case "targetSmashGame":
                TurnOffAllUI();
                targetSmashUI.SetActive(true);
                // The ball is placed at spawn slot 1 of the selected level before the countdown
                // starts.
                GameObject ball = Instantiate(ballPrefab);
                ball.transform.position = targetSmashMaps[targetSmashMap].GetComponent<SpawnLocations>().spawnLocations[1];
                balls.Add(ball);
                targetSmashUI.GetComponentsInChildren<Text>()[2].text = "3";
                yield return new WaitForSeconds(1);
                targetSmashUI.GetComponentsInChildren<Text>()[2].text = "2";
                yield return new WaitForSeconds(1);
                targetSmashUI.GetComponentsInChildren<Text>()[2].text = "1";
                yield return new WaitForSeconds(1);
                targetSmashUI.GetComponentsInChildren<Text>()[2].text = "";
                // The level's targetManager starts the run after the countdown, then the player
                // may rotate and move.
                targetSmashMaps[targetSmashMap].GetComponent<targetManager>().StartTargetSmash();
                foreach (GameObject player in players)
                {
                    player.GetComponent<movement>().canRotate = true;
                    player.GetComponent<movement>().canMove = true;
                }
                break;
            case "targetSmashResults":
                TurnOffAllUI();
                targetSmashUI.SetActive(true);
                resultsTSUI.SetActive(true);
                resultsTSUI.GetComponentsInChildren<Text>()[0].text = "LEVEL COMPLETE!";
                resultsTSUI.GetComponentsInChildren<Text>()[0].color = colorSet[0];
                foreach (GameObject player in players) {
                    player.GetComponent<movement>().canRotate = false;
                    player.GetComponent<movement>().canMove = false;
                    // Players are frozen and given an angular drag of 1, so any spin left over
                    // slows down.
                    player.GetComponent<Rigidbody2D>().angularDrag = 1;
                }
                break;
        }
    }

    // Turns off all UI
    public void TurnOffAllUI()
    {
        // menuBorder is left out on purpose; each state sets it itself.
        gameSettingsUI.SetActive(false);
        playerJoinUI.SetActive(false);
        inGameUI.SetActive(false);
        titleScreenUI.SetActive(false);
        mainMenuUI.SetActive(false);
        tutorialUI.SetActive(false);
        targetSmashUI.SetActive(false);
        levelSelectTSUI.SetActive(false);
        resultsTSUI.SetActive(false);

    }

    //Changes the game mode
    public void ChangeGameMode(int changeAmount)
    {
        // Wraps for single steps only: -1 from 0 gives 1, and +1 from 1 gives 0.
        gameMode += changeAmount;
        if (gameMode == -1)
        {
            gameMode = 1;
        }
        else if (gameMode == 2)
        {
            gameMode = 0;
        }

        switch (gameMode)
        {
            case 0: //score
                // Label 2 names the goal and label 5 shows its value; a 1.5-minute limit shows as
                // MinToTimeDisplay(90), which is 01:30.
                gameSettingsUI.GetComponentsInChildren<Text>()[2].text = "Score Target";
                gameSettingsUI.GetComponentsInChildren<Text>()[5].text = scoreTo.ToString();
                break;
            case 1: //time
                gameSettingsUI.GetComponentsInChildren<Text>()[2].text = "Time Limit";
                gameSettingsUI.GetComponentsInChildren<Text>()[5].text = MinToTimeDisplay(timeLimit * 60);
                break;
        }
    }

    //Change the goal to score or time limit
    public void ChangeTimeScore(int changeAmount)
    {
        switch (gameMode)
        {
            case 0: //Score
                // Wraps for single steps: 1 minus 1 gives 100, and 100 plus 1 gives 1.
                scoreTo += changeAmount;
                if (scoreTo == 0)
                {
                    scoreTo = 100;
                }
                else if (scoreTo == 101)
                {
                    scoreTo = 1;
                }
                gameSettingsUI.GetComponentsInChildren<Text>()[5].text = scoreTo.ToString();
                break;
            case 1: //Time
                // Steps are half a minute. 0.5 minus a step wraps to 60, and 60 plus a step wraps
                // to 0.5; the exact float comparisons hold because halves are exact in binary.
                timeLimit += 0.5f * changeAmount; 
                if (timeLimit == 0)
                {
                    timeLimit = 60;
                }
                else if (timeLimit == 60.5f)
                {
                    timeLimit = 0.5f;
                }

                gameSettingsUI.GetComponentsInChildren<Text>()[5].text = MinToTimeDisplay(timeLimit * 60);
               
                break;
        }
    }

    //Change the map
    public void ChangeMap(int changeAmount)
    {
        // Wraps by one step, and the tutorial's -map - 1 lands exactly on -1. Every map is hidden,
        // the chosen one is shown, and label 8 shows its name.
        map += changeAmount;
        if (map == -1)
        {
            map = maps.Length - 1;
        } else if (map == maps.Length)
        {
            map = 0;
        }
        foreach (GameObject item in maps)
        {
            item.SetActive(false);
        }
        maps[map].SetActive(true);

        gameSettingsUI.GetComponentsInChildren<Text>()[8].text = maps[map].name;
    }
    //Returns a formatted minutes:seconds string from a number of seconds
    public string MinToTimeDisplay(float toConv)
    {
        // Format 00.## pads the whole part to two digits and keeps up to two decimals: 90 gives
        // 01:30, 150 gives 02:30 and 61.5 gives 01:01.5.
        string s = "00.##";
        return Mathf.Floor(toConv / 60).ToString(s) + ":" + (toConv % 60).ToString(s);
    }
    //Timer
    public IEnumerator Timer()
    {
        // Turns minutes into whole seconds; 1.5 minutes gives 90.
        timeRemaining = (int) (timeLimit * 60);
        // Counts down through zero inclusive, so a 90-second limit shows 91 values and ends about
        // 91 seconds after it starts.
        while (timeRemaining >= 0)
        {
            string timeDisplay = MinToTimeDisplay(timeRemaining);
            timerDisplayLeft.text = timeDisplay;
            timerDisplayRight.text = timeDisplay;
            yield return new WaitForSeconds(1);  
            timeRemaining--;
        }
        TimerEndGame();
    }

    //When we reach the end of the timer
    public void TimerEndGame()
    {
        // The state becomes results before DisplayWinner runs, which makes ScoreGoal ignore
        // further goals; a tie passes -1.
        gameState = "results";
        if (teamScore[0] > teamScore[1])
        {
            DisplayWinner(1);
        } else if (teamScore[1] > teamScore[0])
        {
            DisplayWinner(2);
        } else {
            DisplayWinner(-1);
        }
    }

    //Display the teams that won 
    public void DisplayWinner(int playerNum)
    {
        // -1 means a draw; otherwise playerNum starts at 1 and picks colorSet[playerNum - 1]. With
        // fewer than three players it says PLAYER, otherwise TEAM.
        Text WinningText = inGameUI.GetComponentsInChildren<Text>()[6];
        if (playerNum == -1) //Draw
        {
            WinningText.text = "DRAW";
            WinningText.color = Color.white;
        } else if (players.Count < 3) //1v1
        {
            WinningText.text = "PLAYER " + playerNum + " WINS";
            WinningText.color = colorSet[playerNum - 1];
        } else {
            WinningText.text = "TEAM " + playerNum + " WINS";
            WinningText.color = colorSet[playerNum - 1];
        }
        inGameUI.GetComponentsInChildren<Text>()[7].text = "Press Start";
        // Goes through SetGameState so the results case shows inGameUI again.
        StartCoroutine(SetGameState("results"));
    }
    //Scoring system (team 0 = left, 1 = right)
    public void ScoreGoal(int team)
    {
        // Goals are ignored once results is reached. team is 0 or 1 and also picks score label 0
        // or 1.
        if (gameState != "results")
        {
            teamScore[team] ++;
            inGameUI.GetComponentsInChildren<Text>()[team].text = teamScore[team].ToString();

            //check if there is a winner
            if (gameMode == 0)
            {
                // Only score mode can end the match here; time mode waits for Timer. With scoreTo
                // 5, the fifth goal for team 1 calls DisplayWinner(2).
                if (teamScore[team] >= scoreTo) //more then or equal to
                {
                    gameState = "results";
                    DisplayWinner(team + 1);
                }
            } 
        }
    }

    // scroll up and down between different UI elements on gameSettings screen
    public void SetUISelectedGS(int changeBy)
    {
        // Unhighlights the old entry (size 40), moves by changeBy with wraparound, highlights the
        // new entry at size 50 and plays the sound; with five elements, -1 from 0 gives 4.
        gameSettingsSelectedUI.gameObject.GetComponent<Text>().color = notSelectedColorUI;
        gameSettingsSelectedUI.gameObject.GetComponent<Text>().fontSize = 40;
        gameSettingsSelectedUI.arrayPos += changeBy;
        if (gameSettingsSelectedUI.arrayPos < 0)
        {
            gameSettingsSelectedUI.arrayPos = gameSettingsElements.Length - 1;
        } else if (gameSettingsSelectedUI.arrayPos > (gameSettingsElements.Length - 1))
        {
            gameSettingsSelectedUI.arrayPos = 0;
        }
        gameSettingsSelectedUI.gameObject = gameSettingsElements[gameSettingsSelectedUI.arrayPos];
        gameSettingsSelectedUI.gameObject.GetComponent<Text>().color = selectedColorUI;
        gameSettingsSelectedUI.gameObject.GetComponent<Text>().fontSize = 50;
        PlayMenuMove();
    }

    //The new mainMenu is divided into two sets. the restngle on the bottom will not scroll left or right while the rest will
    public void SetUISelectedMM(string changeType)
    {
        mainMenuSelectedUI.gameObject.GetComponent<Text>().color = notSelectedColorUI;
        mainMenuSelectedUI.gameObject.GetComponent<Text>().fontSize = 40;

        //if we need to move stuff up...
        if (changeType == "up" && mainMenuSelectedUI.arrayPos == 3)
        {
            // Goes back to the remembered top-row entry.
            mainMenuSelectedUI.arrayPos = lastTopRowMM;
            PlayMenuMove();
        }
        //if we need to move teh selection down...
        else if (changeType == "down" && mainMenuSelectedUI.arrayPos != 3)
        {
            // Any top-row entry moves down to the single bottom entry.
            mainMenuSelectedUI.arrayPos = 3;
            PlayMenuMove();
        }
        //If we need to move the slection to the right...
        else if (changeType == "right")
        {
            //if item is in row 3, move to first item in row 2
            if (mainMenuSelectedUI.arrayPos == 3)
            {
                // From the bottom entry, right jumps to index 2 and left jumps to index 0.
                mainMenuSelectedUI.arrayPos = 2;
                PlayMenuMove();
            }
            else 
            {
                mainMenuSelectedUI.arrayPos += 1;
                //if we're at the end of the array move right
                if (mainMenuSelectedUI.arrayPos > 2)
                {
                    // Clamped instead of wrapped, and no sound plays when already at the edge.
                    mainMenuSelectedUI.arrayPos = 2;
                }
                else 
                {
                    PlayMenuMove();
                }
            }    
        }
        else if (changeType == "left")
        {
            if (mainMenuSelectedUI.arrayPos == 3)
            {
                mainMenuSelectedUI.arrayPos = 0;
                PlayMenuMove();
            }
            else
            {
                mainMenuSelectedUI.arrayPos -= 1;
                //if we're at the end of the array move lef
                if (mainMenuSelectedUI.arrayPos < 0)
                {
                    mainMenuSelectedUI.arrayPos = 0;
                }
                else 
                {
                    PlayMenuMove();
                }
            }
        }

        // Each top-row result is stored, so the next up from the bottom goes back to it.
        if (mainMenuSelectedUI.arrayPos != 3)
        {
            lastTopRowMM = mainMenuSelectedUI.arrayPos;
        }
        mainMenuSelectedUI.gameObject = mainMenuElements[mainMenuSelectedUI.arrayPos];
        mainMenuSelectedUI.gameObject.GetComponent<Text>().fontSize = 50;
        mainMenuSelectedUI.gameObject.GetComponent<Text>().color = selectedColorUI;
    }
    //Sends the message to the selected UI indicating some sort if control
    public void SendUIMessage(int messageToSend)
    {
        // Acts on the highlighted row by its name; messageToSend is the step, +1 for right and -1
        // for left.
        if (gameState == "gameSettings")
        {
            switch (gameSettingsSelectedUI.gameObject.name)
            {
                case "ModeDisplay":
                    ChangeGameMode(messageToSend);
                    PlayMenuMove();
                    break;
                case "TimeScoreDisplay":
                    ChangeTimeScore(messageToSend);
                    PlayMenuMove();
                    break;
                case "MapDisplay":
                    ChangeMap(messageToSend);
                    PlayMenuMove();
                    break;
                default:
                    break;
            }
            
        }
    }
    // scroll up and down between different UI elements on targetSmashSelect screen
    public void SetUISelectedTS(int changeBy)
    {
        // Same pattern as SetUISelectedGS; with three elements, +1 from 2 wraps to 0.
        targetSmashSelectedUI.gameObject.GetComponent<Text>().color = notSelectedColorUI;
        targetSmashSelectedUI.gameObject.GetComponent<Text>().fontSize = 40;
        targetSmashSelectedUI.arrayPos += changeBy;
        if (targetSmashSelectedUI.arrayPos < 0)
        {
            targetSmashSelectedUI.arrayPos = targetSmashSettingsElements.Length - 1;
        }
        else if (targetSmashSelectedUI.arrayPos > (targetSmashSettingsElements.Length - 1))
        {
            targetSmashSelectedUI.arrayPos = 0;
        }
        targetSmashSelectedUI.gameObject = targetSmashSettingsElements[targetSmashSelectedUI.arrayPos];
        targetSmashSelectedUI.gameObject.GetComponent<Text>().color = selectedColorUI;
        targetSmashSelectedUI.gameObject.GetComponent<Text>().fontSize = 50;
        PlayMenuMove();
    }

    //Go to the level up or down based on changeBy
    public void SendTSUIMessage(int changeBy)
    {
        // Only the LevelDisplay row reacts to left and right.
        switch (targetSmashSelectedUI.gameObject.name)
        {
            case "LevelDisplay":
                ChangeTargetSmashMap(changeBy);
                PlayMenuMove();
                break;
            default:
                break;
        }
    }

    public void ChangeTargetSmashMap(int changeBy)
    {
 
        // Wraps by one step. The best time is loaded under the level index before SetMedalUI, then
        // the level is switched on, its target count updated and its name shown on label 2.
        targetSmashMap += changeBy;
        if (targetSmashMap < 0)
        {
            targetSmashMap = targetSmashMaps.Length - 1;
        }
        else if (targetSmashMap > (targetSmashMaps.Length - 1))
        {
            targetSmashMap = 0;
        }
        foreach (GameObject item in targetSmashMaps)
        {
            item.SetActive(false);
        }
        targetSmashMaps[targetSmashMap].GetComponent<targetManager>().bestTime = PlayerPrefs.GetFloat(targetSmashMap.ToString(), Mathf.Infinity);
        targetSmashMaps[targetSmashMap].GetComponent<targetManager>().SetMedalUI();
        targetSmashMaps[targetSmashMap].SetActive(true);
        targetSmashMaps[targetSmashMap].GetComponent<targetManager>().UpdateMaxTargetsUI();
        levelSelectTSUI.GetComponentsInChildren<Text>()[2].text = targetSmashMaps[targetSmashMap].name;

    }

    public void SetupML(int agents)
    {
        // SetGameState runs at once up to its first yield, and inGame has no case, so gameState is
        // already inGame when the loop calls CreatePlayer. Its ML branch spawns each agent, up to
        // the map's maxPlayers.
        StartCoroutine(SetGameState("inGame"));
        for (int i = 0; i < agents; i++)
        {
            CreatePlayer(null, true);
        }
    }
    
    //Allow the player to send another UI control message (this is good for keeping menu items from zooming throughly quickly) 
    public IEnumerator AllowVerticalStickUI()
    {
        // Clears the vertical latch 0.2 seconds after a move.
        yield return new WaitForSeconds(0.2f);
        lastStatusVerticalUI = false;
    }

    //Allow the player to send another UI control message (this is good for keeping menu items from zooming throughly quickly)
    public IEnumerator AllowHorizontalStickUI()
    {
        // Clears the horizontal latch 0.2 seconds after a move.
        yield return new WaitForSeconds(0.2f);
        lastStatusHorizontalUI = false;
    }

    //Start the tutorial
    public void StartTutorial()
    {
        // The tutorial map is shown first; SetGameState then removes players and balls, resets
        // input and wraps map to the last entry.
        tutorialMap.SetActive(true);
        StartCoroutine(SetGameState("tutorial"));
        // Resets tutorial progress through the static tutorialManager instance.
        tutorialManager.tutorialManagment.tutorialScore = 0;
        tutorialManager.tutorialManagment.tutorialState = 0;
        tutorialUI.GetComponentsInChildren<Text>()[1].text = "Press any button to join";
        tutorialUI.GetComponentsInChildren<Text>()[2].text = "Press 'A' to continue";
        tutorialUI.GetComponentsInChildren<Text>()[3].text = "";
        tutorialManager.tutorialManagment.transform.GetChild(0).gameObject.SetActive(false);
    }

    //Destroy players and remove them from players list
    public void DestroyAllPlayers()
    {
        // Destroy takes effect at the end of the frame, so the objects still exist this frame, but
        // the list empties at once so player numbering starts again at 0.
        if (players.Count > 0)
        {
            foreach (GameObject item in players)
            {
                Destroy(item);
            }
            players.Clear();
        }
    }

    //Destroy all balls and remove them from balls list
    public void DestroyAllBalls()
    {
        // Same deferred destroy and immediate clear as for players.
        if (balls.Count > 0)
        {
            foreach (GameObject item in balls)
            {
                Destroy(item);
            }
            balls.Clear();
        }
    }

    

    //Updates the playerpref high score for that level
    public void UpdateHighScoreTS(float best)
    {
        // Stores the value under the current level index, the key that ChangeTargetSmashMap and
        // SetGameState read; it writes whatever value it is given.
        PlayerPrefs.SetFloat(targetSmashMap.ToString(), best);
    }

    public void PlayMenuMove()
    {
        // AudioSource.Play restarts the clip, so quick moves cut the previous sound short.
        menuMove.Play();
    }

}
