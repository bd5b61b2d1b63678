using UnityEngine;

public class musicManager : MonoBehaviour
{
    public static musicManager musicManagement;

    //The tutorial's music layers, in the order of their AudioSources
    private string[] layerNames = { "tutorialFirst", "tutorialSecond", "tutorialThird" };
    private AudioSource[] layers;

    private void Awake()
    {
        musicManagement = this;
        layers = GetComponents<AudioSource>();
    }

    //Start all the layers together so they stay in time
    public void StartTutorial()
    {
        mainControls.mainController.GetComponents<AudioSource>()[0].Stop();
        foreach (AudioSource layer in layers)
        {
            layer.Play();
        }
    }

    //Only the named layer is heard, or "main" goes back to the main theme
    public void SetMusic(string music)
    {
        if (music == "main")
        {
            foreach (AudioSource layer in layers)
            {
                layer.Stop();
            }
            AudioSource mainTheme = mainControls.mainController.GetComponents<AudioSource>()[0];
            mainTheme.mute = false;
            mainTheme.Play();
            return;
        }
        for (int i = 0; i < layers.Length; i++)
        {
            layers[i].mute = layerNames[i] != music;
        }
    }
}
