// Stand-in for the Rewired input plug-in: four joysticks, Players 0-3 and the System player.
// The host presses the joysticks' buttons and moves their sticks by action name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Joystick
    {
        internal Dictionary<string, int> held = new Dictionary<string, int>();
        internal Dictionary<string, float> axes = new Dictionary<string, float>();

        // Stand-in only: a button goes down for the next frame on, until it is let go
        public void SetButton(string action, bool down)
        {
            if (!down)
            {
                held.Remove(action);
            }
            else if (!held.ContainsKey(action))
            {
                // A press is stamped with the next frame number, so GetButtonDown reports it only
                // during the following frame, and pressing an action that is already held keeps
                // its first stamp. Rewired's own Joystick reads its buttons from the device and
                // has no such setter.
                held[action] = Time.frameCount + 1;
            }
        }

        // Stand-in only
        public void SetAxis(string action, float value)
        {
            axes[action] = value;
        }
    }

    public class Player
    {
        internal List<Joystick> joysticks = new List<Joystick>();

        public Player()
        {
            controllers = new ControllerHelper { player = this };
        }

        public ControllerHelper controllers { get; }

        public bool GetButton(string action) => joysticks.Any(joystick => joystick.held.ContainsKey(action));
        public bool GetButtonDown(string action) => joysticks.Any(joystick => joystick.held.TryGetValue(action, out int frame) && frame == Time.frameCount);
        public bool GetAnyButtonDown() => joysticks.Any(joystick => joystick.held.ContainsValue(Time.frameCount));
        public float GetAxis(string action) => joysticks.Select(joystick => joystick.axes.GetValueOrDefault(action)).OrderByDescending(Math.Abs).FirstOrDefault();

        public class ControllerHelper
        {
            internal Player player;

            public void AddController(Joystick joystick, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                {
                    foreach (Player other in ReInput.players.Players.Append(ReInput.players.SystemPlayer))
                    {
                        other.joysticks.Remove(joystick);
                    }
                }
                if (!player.joysticks.Contains(joystick))
                {
                    player.joysticks.Add(joystick);
                }
            }
        }
    }

    public static class ReInput
    {
        public static PlayerHelper players { get; private set; }
        public static ControllerHelper controllers { get; private set; }

        // Stand-in only: four new joysticks, joystick i on Player i
        public static void Initialize()
        {
            controllers = new ControllerHelper();
            players = new PlayerHelper(new Player());
        }

        // New Players, joystick i on Player i again, the System player keeping its joysticks; all let go
        public static void Reset()
        {
            foreach (Joystick joystick in controllers.Joysticks)
            {
                joystick.held.Clear();
                joystick.axes.Clear();
            }
            Player system = new Player();
            system.joysticks.AddRange(players.SystemPlayer.joysticks);
            players = new PlayerHelper(system);
        }

        public class PlayerHelper
        {
            internal PlayerHelper(Player system)
            {
                SystemPlayer = system;
                Players = controllers.Joysticks.Select(joystick => new Player { joysticks = { joystick } }).ToList();
            }

            public Player SystemPlayer { get; }
            public IList<Player> Players { get; }

            public Player GetSystemPlayer() => SystemPlayer;
        }

        public class ControllerHelper
        {
            public IList<Joystick> Joysticks { get; } = Enumerable.Range(0, 4).Select(i => new Joystick()).ToList();
        }
    }
}
