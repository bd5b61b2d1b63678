/*
 * Keeps the attached camera's viewport a centred 16:9 region of the window, letterboxing or
 * pillarboxing it, and rescales every frame. The stored screen size lets unchanged frames skip the
 * work. Before culling, the main camera clears the whole window to black so the bars stay black.
 */
using UnityEngine;

public class force16x9 : MonoBehaviour
{
    private int ScreenSizeX = 0;
    private int ScreenSizeY = 0;

    private void RescaleCamera()
    {
      

        if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY)
            return;

        var targetAspect = 16.0f / 9.0f;
        // Window aspect relative to 16:9; for example, 1920x1200 gives 1.6/1.778 = 0.9, so the
        // viewport is 0.9 tall at y 0.05.
        var windowaspect = (float)Screen.width / Screen.height / targetAspect;
        var cam = GetComponent<Camera>();
        // add letterbox
        if (windowaspect < 1.0f)
        {
            var rect = cam.rect;
            rect.width = 1.0f;
            rect.height = windowaspect;
            rect.x = 0;
            rect.y = (1.0f - windowaspect) / 2.0f;
            cam.rect = rect;
        }
        else // add pillarbox
        {
            // For example, 2560x1080 gives about 1.333, so the viewport is 0.75 wide at x 0.125.
            var scalewidth = 1.0f / windowaspect;
            var rect = cam.rect;
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;
            cam.rect = rect;
        }
        

        ScreenSizeX = Screen.width;
        ScreenSizeY = Screen.height;
      
    }

    private void OnPreCull()
    {
        if (Application.isEditor)
            return;
        var rect = Camera.main.rect;
        var fullViewportRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

        // Widening to the full viewport lets the clear reach the bar areas; the saved rect is
        // restored afterwards.
        Camera.main.rect = fullViewportRect;
        GL.Clear(true, true, Color.black);

        Camera.main.rect = rect;
    }


    // Use this for initialization
    private void Start()
    {
        RescaleCamera();
    }

    // Update is called once per frame
    private void Update()
    {
        RescaleCamera();
    }
}
