/*
 * A system-player toggle switches a free debug view on or off. While it is on, each frame pans the
 * attached camera and changes its orthographic size from system-player axes, optionally follows
 * one of the first four players, and can snap back to a default view. ResetCamera runs on every
 * toggle, so both entering and leaving the mode start from the default view with following
 * cleared.
 */
using UnityEngine;
using Rewired;

public class debugCamera : MonoBehaviour
{
    public Transform target;
    public bool targeting;
    public bool isActive;
    // Update is called once per frame
    void Update()
    {
        if (ReInput.players.SystemPlayer.GetButtonDown("DebugCamera"))
        {
            ResetCamera();
            isActive = !isActive;
        }
        if (!isActive)
        {
            return;
        }
        // A full axis deflection moves the camera 0.1 units per Update on x or y, so speed depends
        // on frame rate; z is kept.
        GetComponent<Camera>().transform.position = GetComponent<Camera>().transform.position + new Vector3(ReInput.players.SystemPlayer.GetAxis("CameraHorizontal") * .1f, ReInput.players.SystemPlayer.GetAxis("CameraVertical") * .1f, 0);
        // A positive zoom axis grows the orthographic size by 0.1 per frame, which shows more of
        // the scene.
        GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize + (ReInput.players.SystemPlayer.GetAxis("CameraZoom") * .1f);
        if (ReInput.players.SystemPlayer.GetButtonDown("CameraReset"))
        {
            ResetCamera();
        }
        if(targeting)
        {
            // Following overwrites the panned x and y each frame and keeps the camera 10 units
            // back on z. A target chosen below in the same Update is first followed on the next
            // frame.
            transform.position = target.position + new Vector3(0, 0, -10f);
        }
        if(ReInput.players.SystemPlayer.GetButtonDown("TargetPlayer0"))
        {
            // The count check skips slots that do not exist; the blocks for players 1 to 3 repeat
            // it with their own index.
            if(mainControls.mainController.players.Count > 0)
            {
                try
                {
                    target = mainControls.mainController.players[0].GetComponent<Transform>();
                    targeting = true;
                }
                catch (System.Exception)
                {
                    targeting = false;
                    // Following is cleared before the exception is rethrown, so the camera stays
                    // free even though the rest of this Update is abandoned.
                    throw;
                }
               
            }
        }
        if (ReInput.players.SystemPlayer.GetButtonDown("TargetPlayer1"))
        {
            if (mainControls.mainController.players.Count > 1)
            {
                try
                {
                    target = mainControls.mainController.players[1].GetComponent<Transform>();
                    targeting = true;
                }
                catch (System.Exception)
                {
                    targeting = false;
                    throw;
                }
                
            }
        }
        if (ReInput.players.SystemPlayer.GetButtonDown("TargetPlayer2"))
        {
            if (mainControls.mainController.players.Count > 2)
            {
                try
                {
                    target = mainControls.mainController.players[2].GetComponent<Transform>();
                    targeting = true;
                }
                catch (System.Exception)
                {
                    targeting = false;
                    throw;
                }
                
            }
        }
        if (ReInput.players.SystemPlayer.GetButtonDown("TargetPlayer3"))
        {
            if (mainControls.mainController.players.Count > 3)
            {
                try
                {
                    target = mainControls.mainController.players[3].GetComponent<Transform>();
                    targeting = true;
                }
                catch (System.Exception)
                {
                    targeting = false;
                    throw;
                }
                
            }
        }
    }

    /// <summary>
    /// Default view: x and y at 0, z at -10, size 5, no following. isActive is left for the caller
    /// to set.
    /// </summary>
    public void ResetCamera()
    {
        transform.position = new Vector3(0, 0, -10);
        targeting = false;
        GetComponent<Camera>().orthographicSize = 5f;
    }
}
