/*
 * Drives the example scene with Host.Run commands and checks game state, UI texts, pin placement,
 * camera, music and the best times kept in PlayerPrefs. Every test calls Start first, which wipes
 * PlayerPrefs, can mark the tutorial as done, and rebuilds the scene, keeping the new mainControls
 * in game. Do feeds command lines in order, so each press or tilt also lets a quarter second of
 * frames pass. Assertions read UI texts by child index or search Host.Describe for the bracketed
 * selected item.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The example's scene driven by its own commands, one test at a time (the engine and the game keep statics)
public class GameTests
{
    /// <summary>
    /// This is replaced each time Start rebuilds the scene within a test.
    /// </summary>
    mainControls game;

    void Start(bool tutorialDone = true)
    {
        // Best times and the tutorial flag saved by an earlier test would otherwise carry over
        // into this scene.
        PlayerPrefs.DeleteAll();
        if (tutorialDone)
        {
            // Set before Scene.Build; without it the title leads into the tutorial, as the
            // tutorial test shows.
            PlayerPrefs.SetInt("runTutorial", 0);
        }
        game = Scene.Build();
    }

    static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Run(line);
        }
    }

    /// <summary>
    /// The index follows GetComponentsInChildren order, so it depends on the order of the UI set's
    /// hierarchy.
    /// </summary>
    static string Text(GameObject set, int index) => set.GetComponentsInChildren<Text>()[index].text;

    (float, float, float, float) Box()
    {
        Rect rect = game.mainCamera.rect;
        // Rounding to three places keeps float noise such as 0.24999 from failing the tuple
        // comparison with 0.25.
        return ((float)System.Math.Round(rect.x, 3), (float)System.Math.Round(rect.y, 3), (float)System.Math.Round(rect.width, 3), (float)System.Math.Round(rect.height, 3));
    }

    static Vector3 Place(int pin) => mainControls.mainController.players[pin].transform.position;

    /// <summary>
    /// From the title this opens the main menu, enters game settings, moves two rows down and
    /// submits, which reaches the player join screen with default settings.
    /// </summary>
    void ToJoinScreen() => Do("press 0 UISubmit", "press 0 UISubmit", "tilt 0 UIVertical -1", "tilt 0 UIVertical -1", "press 0 UISubmit");

    /// <summary>
    /// From the title this opens the main menu, moves right to Target Smash and submits, which
    /// opens level select.
    /// </summary>
    void ToLevelSelect() => Do("press 0 UISubmit", "tilt 0 UIHorizontal 1", "press 0 UISubmit");

    [Fact]
    public void TitleOpensTheMainMenuOnAnyButtonButStartML()
    {
        Start();
        // "Start ML" is the full action name here, and it must not open the main menu.
        Do("press 2 Start ML");
        Assert.NotEqual("mainMenu", game.gameState);
        Assert.False(game.mainMenuUI.activeSelf);

        Start();
        // Any other button on any pad, even pad 3, opens the main menu.
        Do("press 3 UICancel");
        Assert.Equal("mainMenu", game.gameState);
        Assert.True(game.mainMenuUI.activeSelf);
    }

    [Fact]
    public void MainMenuMovesAlongTheTopRowAndToQuit()
    {
        Start();
        // Two lefts from the default item stop at Tutorial: with three items, wrapping would have
        // landed on Target Smash instead.
        Do("press 0 UISubmit", "tilt 0 UIHorizontal -1", "tilt 0 UIHorizontal -1");
        Assert.Contains("[Tutorial]", Host.Describe());
        // From Tutorial, three rights pass Classic and stop at Target Smash, so the right end does
        // not wrap either.
        Do("tilt 0 UIHorizontal 1", "tilt 0 UIHorizontal 1", "tilt 0 UIHorizontal 1");
        Assert.Contains("[Target Smash]", Host.Describe());
        Do("tilt 0 UIVertical -1");
        Assert.Contains("[Quit]", Host.Describe());
        Do("tilt 0 UIVertical 1");
        Assert.Contains("[Target Smash]", Host.Describe());
        Do("press 0 UICancel");
        Assert.True(game.titleScreenUI.activeSelf);

        // "wait 0" runs no frames, so it acts as a no-op move that leaves the default item
        // selected.
        foreach ((string move, string screen) in new[] { ("tilt 0 UIHorizontal -1", "tutorial"), ("wait 0", "gameSettings"), ("tilt 0 UIHorizontal 1", "targetSmashSelect") })
        {
            Start();
            Do("press 0 UISubmit", move, "press 0 UISubmit");
            Assert.Equal(screen, game.gameState);
        }

        Start();
        Do("press 0 UISubmit", "tilt 0 UIVertical -1", "press 0 UISubmit");
        // Application.hasQuit also ends Host.Main's loop.
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void GameSettingsWrapAndChangeModeGoalAndMap()
    {
        Start();
        Do("press 0 UISubmit", "press 0 UISubmit", "tilt 0 UIVertical 1", "tilt 0 UIVertical 1");
        Assert.Contains("[Back]", Host.Describe());
        Do("tilt 0 UIVertical -1", "tilt 0 UIHorizontal 1");
        Assert.Equal("Time Limit", Text(game.gameSettingsUI, 2));
        Do("tilt 0 UIVertical -1", "tilt 0 UIHorizontal -1", "tilt 0 UIHorizontal -1");
        // The time limit wraps at the top: one right from 60:00 gives 00:30.
        Assert.Equal("60:00", Text(game.gameSettingsUI, 5));
        Do("tilt 0 UIHorizontal 1");
        Assert.Equal("00:30", Text(game.gameSettingsUI, 5));

        Do("tilt 0 UIVertical 1", "tilt 0 UIHorizontal -1", "tilt 0 UIVertical -1");
        Assert.Equal("Score Target", Text(game.gameSettingsUI, 2));
        // Five lefts from the default score target reach 100, and one right then wraps to 1.
        Do("tilt 0 UIHorizontal -1", "tilt 0 UIHorizontal -1", "tilt 0 UIHorizontal -1", "tilt 0 UIHorizontal -1", "tilt 0 UIHorizontal -1");
        Assert.Equal("100", Text(game.gameSettingsUI, 5));
        Do("tilt 0 UIHorizontal 1");
        Assert.Equal("1", Text(game.gameSettingsUI, 5));

        Do("tilt 0 UIVertical -1", "tilt 0 UIHorizontal -1");
        // The map text, at index 8, switches between Tutorial and Classic.
        Assert.Equal("Tutorial", Text(game.gameSettingsUI, 8));
        Do("tilt 0 UIHorizontal 1");
        Assert.Equal("Classic", Text(game.gameSettingsUI, 8));
        Do("tilt 0 UIVertical -1", "press 0 UISubmit");
        Assert.True(game.playerJoinUI.activeSelf);

        Start();
        Do("press 0 UISubmit", "press 0 UISubmit", "tilt 0 UIVertical 1", "tilt 0 UIVertical 1", "press 0 UISubmit");
        Assert.Equal("mainMenu", game.gameState);
    }

    [Fact]
    public void EveryJoystickDrivesTheMenusBeforeAndAfterAMatch()
    {
        Start();
        // Each step uses a different pad, so any joystick drives the menus.
        Do("press 3 UISubmit", "press 2 UISubmit", "tilt 1 UIVertical -1", "tilt 3 UIVertical -1", "press 2 UISubmit");
        Assert.Equal("gettingReady", game.gameState);
        // Pads 0 and 1 join on their first Start; the second Start from pad 0 begins the match
        // because two pins exist. After the 3 s countdown, five goals end it, and Start leaves the
        // results for game settings.
        Do("press 0 Start", "press 1 Start", "press 0 Start", "wait 3", "goal right", "goal right", "goal right", "goal right", "goal right", "press 1 Start");
        Assert.Equal("gameSettings", game.gameState);
        Do("tilt 0 UIVertical -1", "tilt 1 UIVertical -1", "tilt 2 UIVertical -1", "tilt 3 UIVertical -1");
        Assert.Contains("[Score Target]", Host.Describe());
        // A pad that isn't there, or a number past an int, is told the usage and the loop goes on
        System.IO.StringWriter output = new System.IO.StringWriter();
        // Pad 7 does not exist, and 99999999999 overflows an int both as a pad and as a width, so
        // three usages are printed. The last line still submits.
        System.Console.SetIn(new System.IO.StringReader("press 7 UISubmit\npress 99999999999 UISubmit\nscreen 99999999999 1\npress 0 UISubmit\n"));
        System.Console.SetOut(output);
        Host.Main();
        // Splitting on "commands:" gives one more piece than there are matches, hence the minus
        // one.
        Assert.Equal(3, output.ToString().Split("commands:").Length - 1);
        // Main builds a fresh scene, so this reads mainController rather than game, and the submit
        // opens the main menu from the new title.
        Assert.Equal("mainMenu", mainControls.mainController.gameState);
    }

    [Fact]
    public void MatchInScoreModeFromJoiningToTheWinner()
    {
        Start();
        ToJoinScreen();
        // The second Start from pad 0 joins no one and starts nothing, because one pin is fewer
        // than the two a match needs.
        Do("press 0 Start", "press 0 Start");
        Assert.Equal("gettingReady", game.gameState);
        Do("press 1 Start");
        // Pins are placed at -5 and 5 in join order and take colorSet entries in the same order.
        Assert.Equal(new Vector3(-5, 0), Place(0));
        Assert.Equal(new Vector3(5, 0), Place(1));
        Assert.Equal(game.colorSet[0], game.players[0].GetComponent<SpriteRenderer>().material.color);
        Assert.Equal(game.colorSet[1], game.players[1].GetComponent<SpriteRenderer>().material.color);

        Do("press 1 Start");
        // The countdown drops by one each second, and no puck exists until it ends.
        Assert.Equal("3", Text(game.inGameUI, 2));
        Do("wait 1");
        Assert.Equal("2", Text(game.inGameUI, 2));
        Do("wait 1");
        Assert.Equal("1", Text(game.inGameUI, 2));
        Assert.Empty(game.balls);
        // After the countdown the held stick moves pin 0 to the right.
        Do("wait 1", "axis 0 MoveHorizontal 1");
        Assert.Single(game.balls);
        Assert.True(Place(0).x > -5);

        // A goal on the left side raises the score at index 1, and goals on the right raise index
        // 0 until the default target of 5 declares player 1.
        Do("goal left");
        Assert.Equal("1", Text(game.inGameUI, 1));
        Do("goal right", "goal right", "goal right", "goal right", "goal right");
        Assert.Equal("5", Text(game.inGameUI, 0));
        Assert.Equal("PLAYER 1 WINS", Text(game.inGameUI, 6));
        Do("press 1 Start");
        Assert.Equal("gameSettings", game.gameState);
    }

    [Fact]
    public void PadsJoinOnceAndNoMoreThanTheMapHolds()
    {
        Start();
        ToJoinScreen();
        // Pad 0 does not join twice, and pad 2 is turned away once the map's two places are
        // filled, which also blanks the join text.
        Do("press 0 Start", "press 0 UISubmit", "press 1 Start", "press 2 Start");
        Assert.Equal(2, game.players.Count);
        Assert.NotSame(game.players[0].GetComponent<movement>().player, game.players[1].GetComponent<movement>().player);
        Assert.Equal("", Text(game.playerJoinUI, 0));
    }

    [Fact]
    public void TimeModeEndsWithTheHigherScoreOrADraw()
    {
        Start();
        // Changes the mode to Time Limit and the time to 00:30, as the timer check below confirms,
        // before submitting to the join screen.
        Do("press 0 UISubmit", "press 0 UISubmit", "tilt 0 UIVertical 1", "tilt 0 UIHorizontal 1", "tilt 0 UIVertical -1", "tilt 0 UIHorizontal -1",
            "tilt 0 UIVertical -1", "tilt 0 UIHorizontal 1", "tilt 0 UIVertical -1", "press 0 UISubmit");
        Do("press 0 Start", "press 1 Start", "press 2 Start", "press 0 Start", "wait 3");
        Assert.Equal("00:30", game.timerDisplayLeft.text);
        // The goal does not stop the clock, and both timer displays count down together.
        Do("goal right", "wait 1");
        Assert.Equal("00:29", game.timerDisplayLeft.text);
        Assert.Equal("00:29", game.timerDisplayRight.text);
        // The clock runs out with team 1 ahead 1-0.
        Do("wait 30");
        Assert.Equal("TEAM 1 WINS", Text(game.inGameUI, 6));

        // Starts another match with the same settings and no goals: 34 s covers the 3 s countdown
        // plus 30 s, with a little to spare, so it ends level.
        Do("press 0 Start", "tilt 0 UIVertical -1", "tilt 0 UIVertical -1", "press 0 UISubmit", "press 0 Start", "press 1 Start", "press 0 Start", "wait 34");
        Assert.Equal("DRAW", Text(game.inGameUI, 6));
    }

    [Fact]
    public void PinMovesOnlyWhileCanMoveAndTurnsOnlyWhileCanRotate()
    {
        Start();
        ToJoinScreen();
        // Half a push counts as inside the dead zone, so the pin keeps its starting -90.
        Do("press 0 Start", "axis 0 MoveVertical 0.5");
        Assert.Equal(-90, game.players[0].transform.rotation.eulerAngles.z);
        // A full push up gives Atan2(1, 0) = 90°, minus 90 = 0. The pin turns but does not move
        // while it is only getting ready.
        Do("axis 0 MoveVertical 1");
        Assert.Equal(new Vector3(-5, 0), Place(0));
        Assert.Equal(0, game.players[0].transform.rotation.eulerAngles.z);

        movement pin = game.players[0].GetComponent<movement>();
        pin.canMove = true;
        pin.canRotate = false;
        // MoveVertical 1 is still held from the axis command above, so the pin goes up as well as
        // right, while canRotate false keeps its angle at 0.
        Do("axis 0 MoveHorizontal 1");
        Assert.True(Place(0).y > 0);
        Assert.Equal(0, game.players[0].transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void StartMLMakesTwoMLPinsAndAnMLPuckKeepsItsScore()
    {
        Start();
        Do("press 0 Start ML");
        Assert.Equal("inGame", game.gameState);
        Assert.Equal(2, game.players.Count);
        // ML pins have no Player, so the join check in movement.Update is skipped for them.
        Assert.All(game.players, pin => Assert.True(pin.GetComponent<movement>().isMLAgent && pin.GetComponent<movement>().player == null));
        Assert.Equal(new Vector3(5, 0), Place(1));

        GameObject puck = Object.Instantiate(game.ballPrefab);
        game.balls.Add(puck);
        puck.GetComponent<scoreGoal>().runningML = true;
        Do("wait 0.1", "goal right", "goal right", "goal left");
        // The ML score is shown as "2 : 1" at index 5, while the normal score at index 0 stays 0,
        // and the puck is put back near the centre.
        Assert.Equal("2 : 1", Text(game.inGameUI, 5));
        Assert.Equal("0", Text(game.inGameUI, 0));
        Assert.True(System.Math.Abs(puck.transform.position.x) < 0.1f);
    }

    [Fact]
    public void LevelSelectWrapsAndShowsTargetsBestTimeAndMedal()
    {
        Start();
        // Best times are stored under the level index as a string, so "1" belongs to Level 2.
        PlayerPrefs.SetFloat("1", 10);
        ToLevelSelect();
        Do("tilt 0 UIVertical -1", "tilt 0 UIVertical -1", "tilt 0 UIHorizontal -1");
        Assert.Equal(new[] { "10.00", "SILVER", "Level 2" }, Enumerable.Range(0, 3).Select(i => Text(game.levelSelectTSUI, i)));
        // The target count follows the level shown: 5 for Level 2, 3 for Level 1.
        Assert.Equal("5", Text(game.targetSmashUI, 1));

        Do("tilt 0 UIHorizontal 1");
        Assert.Equal("Level 1", Text(game.levelSelectTSUI, 2));
        // The medal thresholds seen here are: 5 s gold, 8 s silver, 12 s bronze, and 12.5 s none.
        // Moving right twice returns to Level 1 and rereads the stored time.
        foreach ((float best, string medal) in new[] { (5f, "GOLD"), (8f, "SILVER"), (12f, "BRONZE"), (12.5f, "") })
        {
            PlayerPrefs.SetFloat("0", best);
            Do("tilt 0 UIHorizontal 1", "tilt 0 UIHorizontal 1");
            // "00.00" pads the time, so 5 is shown as "05.00".
            Assert.Equal(new[] { best.ToString("00.00"), medal, "Level 1" }, Enumerable.Range(0, 3).Select(i => Text(game.levelSelectTSUI, i)));
        }
        Assert.Equal("3", Text(game.targetSmashUI, 1));
        Do("tilt 0 UIVertical -1", "tilt 0 UIVertical -1", "press 0 UISubmit");
        Assert.Equal("mainMenu", game.gameState);
    }

    [Fact]
    public void TargetSmashRunKeepsTheBestTimePerLevel()
    {
        Start();
        ToLevelSelect();
        // Submit picks Level 1, pad 0 joins, and pad 1 is turned away, so there is one pin.
        Do("press 0 UISubmit", "press 0 Start", "press 1 Start");
        Assert.Single(game.players);
        Assert.Equal(new Vector3(-6, -4), Place(0));
        Do("press 0 Start");
        Assert.Equal(new Vector3(-4, -3), game.balls[0].transform.position);
        Assert.Equal("3", Text(game.targetSmashUI, 2));
        // Four seconds clears the 3 s countdown shown at index 2.
        Do("wait 4", "hit Target 1");
        Assert.Equal("1", Text(game.targetSmashUI, 0));
        Do("hit Target 2", "hit Target 3");
        Assert.Equal("LEVEL COMPLETE!", Text(game.resultsTSUI, 0));
        float first = PlayerPrefs.GetFloat("0", 0);
        Assert.Equal(first.ToString("00.00"), Text(game.targetSmashUI, 3));
        Do("press 0 Start");
        Assert.Equal("targetSmashSelect", game.gameState);
        // Leaving the results makes every target of the level active again.
        Assert.All(game.targetSmashMaps[0].GetComponent<targetManager>().targetChildList, item => Assert.True(item.activeSelf));
        Assert.Equal(first.ToString("00.00"), Text(game.levelSelectTSUI, 0));

        foreach ((string wait, bool faster) in new[] { ("wait 5", false), ("wait 3", true) })
        {
            float best = PlayerPrefs.GetFloat("0", 0);
            // A slower run than the best leaves the stored time alone, and a faster one lowers it.
            Do("press 0 UISubmit", "press 0 Start", "press 0 Start", wait, "hit Target 1", "hit Target 2", "hit Target 3", "press 0 Start");
            Assert.Equal(faster, PlayerPrefs.GetFloat("0", 0) < best);
        }
        Do("tilt 0 UIVertical -1", "tilt 0 UIVertical -1", "tilt 0 UIHorizontal 1");
        // Level 2 has no saved time, so its best is blank.
        Assert.Equal("", Text(game.levelSelectTSUI, 0));
    }

    [Fact]
    public void OnlyThePuckTakesATarget()
    {
        Start();
        ToLevelSelect();
        GameObject item = game.targetSmashMaps[0].GetComponent<targetManager>().targetChildList[0];
        // A pin has no scoreGoal, so the target stays active.
        item.SendMessage("OnCollisionEnter2D", new Collision2D(game.playerObject));
        Assert.True(item.activeSelf);
        item.SendMessage("OnCollisionEnter2D", new Collision2D(Object.Instantiate(game.ballPrefab)));
        Assert.False(item.activeSelf);
    }

    [Fact]
    public void TutorialRunsOnceFromTheTitleToTheMainMenu()
    {
        Start(tutorialDone: false);
        Do("press 0 UISubmit", "press 1 Start");
        Assert.Equal("Use Left Stick to move your pin", Text(game.tutorialUI, 1));
        // The trailing newline makes sure the music line lists only this layer, since fullscreen
        // is always the line after it.
        Assert.Contains("music: tutorial layer 1\n", Host.Describe());
        Do("press 1 UISubmit");
        Assert.Single(game.balls);
        // A second pad joins the tutorial with Start, which adds a second puck and places its pin
        // at (3, 0).
        Do("press 2 Start");
        Assert.Equal(2, game.balls.Count);
        Assert.Equal(new Vector3(3, 0), Place(1));
        Do("press 1 UISubmit", "press 2 UISubmit");
        Assert.Equal("Turn quickly to launch the puck", Text(game.tutorialUI, 1));
        Assert.Contains("music: tutorial layer 2\n", Host.Describe());
        Do("press 1 UISubmit", "goal left");
        Assert.Equal("1", Text(game.tutorialUI, 3));
        Assert.Contains("music: tutorial layer 3\n", Host.Describe());
        Do("press 1 UISubmit");
        Assert.Equal("mainMenu", game.gameState);
        // The tutorial ends on map 0 with the main theme back, and afterwards the title no longer
        // leads into it.
        Assert.Equal(0, game.map);
        Assert.Contains("music: main theme\n", Host.Describe());
        Do("press 0 UICancel", "press 0 UISubmit");
        Assert.Equal("mainMenu", game.gameState);
    }

    [Fact]
    public void MainThemeStopsWhileTheTutorialPlays()
    {
        Start();
        Assert.Contains("music: main theme\n", Host.Describe());
        Do("press 0 UISubmit", "tilt 0 UIHorizontal -1", "press 0 UISubmit", "press 0 Start");
        Assert.Contains("music: tutorial layer 1\n", Host.Describe());
    }

    [Fact]
    public void DebugCameraPansZoomsResetsAndFollowsPinsThatExist()
    {
        Start();
        Transform camera = game.mainCamera.transform;
        // Pad 0 toggles the debug camera, pad 1 pans it and pad 2 zooms it. Each axis is zeroed
        // afterwards so the camera stops.
        Do("press 0 DebugCamera", "axis 1 CameraHorizontal 1", "axis 1 CameraHorizontal 0", "axis 2 CameraZoom 1", "axis 2 CameraZoom 0");
        Assert.True(camera.position.x > 1);
        Assert.True(game.mainCamera.orthographicSize > 6);
        Do("press 0 CameraReset");
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
        Assert.Equal(5, game.mainCamera.orthographicSize);

        Do("press 0 Start ML", "press 0 TargetPlayer1", "press 0 TargetPlayer2");
        // Following pin 2 copies its (5, 0) and keeps the camera's z at -10.
        Assert.Equal(new Vector3(5, 0, -10), camera.position);
        Do("press 0 DebugCamera", "axis 1 CameraHorizontal 1");
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
    }

    [Fact]
    public void CameraKeeps16x9FullscreenIsOnAndThePuckTrailsOnlyWhenFast()
    {
        Start();
        Assert.True(Screen.fullScreen);
        Do("screen 1600 1800");
        // A 1600x1800 window is taller than 16:9. The 16:9 height is 1600 × 9 / 16 = 900, which is
        // 0.5 of 1800, centred at y 0.25.
        Assert.Equal((0, 0.25f, 1, 0.5f), Box());
        Do("screen 3200 900");
        // A 3200x900 window is wider than 16:9. The 16:9 width is 900 × 16 / 9 = 1600, which is
        // 0.5 of 3200, centred at x 0.25.
        Assert.Equal((0.25f, 0, 0.5f, 1), Box());
        Do("screen 1920 1080");

        GameObject puck = Object.Instantiate(game.ballPrefab);
        puck.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 3.1f);
        Do("wait 0.1");
        // A speed of 3.1 turns the trail on and 3 turns it off, so the limit lies between them.
        Assert.True(puck.GetComponent<ParticleSystem>().emission.enabled);
        puck.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 3);
        Do("wait 0.1");
        Assert.False(puck.GetComponent<ParticleSystem>().emission.enabled);
    }
}
