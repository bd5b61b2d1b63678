using Rewired;
using UnityEngine;

public class assignAllToSystem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        foreach (Joystick j in ReInput.controllers.Joysticks)
        {
            ReInput.players.GetSystemPlayer().controllers.AddController(j, true);
        }
    }
}
