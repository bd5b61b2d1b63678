/*
 * On the system player's "Start ML" press, logs the press and calls mainController.SetupML(2).
 */
using UnityEngine;
using Rewired;

public class initiateML : MonoBehaviour
{
    void Update()
    {
        if (ReInput.players.SystemPlayer.GetButtonDown("Start ML"))
        {
            Debug.Log("Initiate ML");
            mainControls.mainController.SetupML(2);
        }
    }
}
