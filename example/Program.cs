// The example: the engine's part. It builds the scene, runs the frames, takes typed commands from
// standard input and prints what a person would see after each one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Printed both for an unknown first word and for any input that fails to parse or names a pad
    /// that does not exist.
    /// </summary>
    const string usage = "commands: press PAD ACTION, tilt PAD AXIS VALUE, axis PAD AXIS VALUE, wait SECONDS, goal left|right, hit NAME, screen W H";

    public static void Main()
    {
        Scene.Build();
        Console.WriteLine(Describe());
        string line;
        // The loop ends when standard input runs out or when the game sets Application.hasQuit, as
        // choosing Quit in the main menu does.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                // A missing word, a bad number, an int overflow or a pad index past the four
                // joysticks is caught below and only prints the usage; any other exception still
                // escapes Main.
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is OverflowException)
            {
                Console.WriteLine(usage);
            }
            // The state is printed after every command, including ones that only printed the
            // usage.
            Console.WriteLine(Describe());
        }
    }

    // One command: a button down for one frame, a stick pushed for one frame or held, game time
    // passing, the puck in a goal or striking a target, the window's size
    public static void Run(string line)
    {
        mainControls game = mainControls.mainController;
        string[] words = line.Trim().Split(' ');
        // Everything from the third word on is rejoined so that action names with spaces survive:
        // "press 2 Start ML" gives pad 2 and action "Start ML".
        string rest = string.Join(" ", words.Skip(2));
        switch (words[0])
        {
            case "press":
                Pad(words[1]).SetButton(rest, true);
                // The button is held for exactly this one frame, so GetButtonDown sees it once,
                // and it is released before the quarter second of waiting.
                Engine.Frame();
                Pad(words[1]).SetButton(rest, false);
                // A quarter second is Math.Round(0.25 * 60) = 15 frames.
                Wait(0.25f);
                break;
            case "tilt":
                Pad(words[1]).SetAxis(words[2], Number(words[3]));
                Engine.Frame();
                // A tilt centres the stick after one frame, unlike "axis", which leaves the value
                // held until it is set again.
                Pad(words[1]).SetAxis(words[2], 0);
                Wait(0.25f);
                break;
            case "axis":
                Pad(words[1]).SetAxis(words[2], Number(words[3]));
                Wait(0.25f);
                break;
            case "wait":
                Wait(Number(words[1]));
                break;
            case "goal":
                if (game.balls.Count == 0)
                {
                    Console.WriteLine("no puck");
                    break;
                }
                // The puck is placed beyond the chosen side, at x -9 or 9, before the trigger
                // message is sent with no collider.
                game.balls[0].transform.position = new Vector3(words[1] == "left" ? -9 : 9, 0);
                game.balls[0].SendMessage("OnTriggerEnter2D", null);
                Engine.Frame();
                break;
            case "hit":
                // The target is looked up by its full name, from the second word on, in the
                // current map's list. This runs before the puck check, so it needs a valid
                // targetSmashMap even when there is no puck.
                GameObject struck = game.targetSmashMaps[game.targetSmashMap].GetComponent<targetManager>().targetChildList.Find(item => item.name == string.Join(" ", words.Skip(1)));
                if (game.balls.Count == 0 || struck == null || !struck.activeInHierarchy)
                {
                    Console.WriteLine("no puck or no such target");
                    break;
                }
                game.balls[0].transform.position = struck.transform.position;
                // The collision is built from the puck so that the target's scoreGoal check
                // passes.
                struck.SendMessage("OnCollisionEnter2D", new Collision2D(game.balls[0]));
                Engine.Frame();
                break;
            case "screen":
                // A width past int range throws OverflowException here, and Main turns that into
                // the usage.
                Screen.width = int.Parse(words[1]);
                Screen.height = int.Parse(words[2]);
                Engine.Frame();
                break;
            default:
                Console.WriteLine(usage);
                break;
        }
    }

    public static string Describe()
    {
        mainControls game = mainControls.mainController;
        List<string> lines = new List<string> { "state: " + game.gameState };
        foreach (GameObject set in new[] { game.titleScreenUI, game.mainMenuUI, game.gameSettingsUI, game.playerJoinUI, game.inGameUI, game.tutorialUI, game.targetSmashUI, game.levelSelectTSUI, game.resultsTSUI })
        {
            // Only UI sets that are active in the hierarchy are listed.
            if (set.activeInHierarchy)
            {
                // Empty texts are skipped. A text whose colour equals selectedColorUI is
                // bracketed, which is how the selected item is read, for example "[Quit]".
                IEnumerable<string> texts = set.GetComponentsInChildren<Text>().Where(text => text.text != "").Select(text => text.color.Equals(game.selectedColorUI) ? "[" + text.text + "]" : text.text);
                lines.Add(set.name + ": " + string.Join(" | ", texts));
            }
        }
        for (int i = 0; i < game.players.Count; i++)
        {
            Transform pin = game.players[i].transform;
            Color color = pin.GetComponent<SpriteRenderer>().material.color;
            // Colour channels are truncated, not rounded: 0.5 gives (int)127.5 = 127, written
            // "7F".
            lines.Add($"pin {i + 1}: at {Place(pin.position)}, turned {pin.rotation.eulerAngles.z:0}, colour #{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}");
        }
        foreach (GameObject puck in game.balls)
        {
            lines.Add("puck: at " + Place(puck.transform.position) + (puck.GetComponent<ParticleSystem>().emission.enabled ? ", trail on" : ""));
        }
        Camera camera = game.mainCamera;
        lines.Add($"camera: at {Place(camera.transform.position)}, size {camera.orthographicSize:0.0}, rect {camera.rect.x:0.00} {camera.rect.y:0.00} {camera.rect.width:0.00} {camera.rect.height:0.00}");
        // The first AudioSource on the main controller is followed by musicManager's sources, and
        // names is matched to them by position.
        AudioSource[] music = game.GetComponents<AudioSource>().Take(1).Concat(musicManager.musicManagement.GetComponents<AudioSource>()).ToArray();
        string[] names = { "main theme", "tutorial layer 1", "tutorial layer 2", "tutorial layer 3" };
        // A muted source does not count, so after SetMusic only the named layer is listed.
        IEnumerable<string> audible = Enumerable.Range(0, music.Length).Where(i => music[i].isPlaying && !music[i].mute).Select(i => names[i]);
        lines.Add("music: " + (audible.Any() ? string.Join(", ", audible) : "none"));
        lines.Add("fullscreen: " + (Screen.fullScreen ? "on" : "off"));
        return string.Join("\n", lines);
    }

    public static void Wait(float seconds)
    {
        // The time is converted at 60 frames per second: 0.1 gives 6 frames, while 0 or a negative
        // value gives none.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Only indices 0 to 3 exist. An index of 7 throws ArgumentOutOfRangeException, and one past
    /// int range throws OverflowException.
    /// </summary>
    static Joystick Pad(string number) => ReInput.controllers.Joysticks[int.Parse(number)];

    /// <summary>
    /// The invariant culture makes "0.5" parse the same in every locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Two decimals are printed and z is dropped.
    /// </summary>
    static string Place(Vector3 position) => $"({position.x:0.00}, {position.y:0.00})";
}
