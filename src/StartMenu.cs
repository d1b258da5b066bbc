/*
 * Hides the information canvas at startup. Pressing play shows it in place of the initial canvas
 * and plays a click sound, and pressing quit closes the application.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour
{
    public Canvas informationCanvas;
    public Canvas initialCanvas;

    [SerializeField] private AudioSource clickSoundEffect;

    private void Awake()
    {
        informationCanvas.enabled = false;
    }

    public void onPlayButtonPressed()
    {
        informationCanvas.enabled = true;
        initialCanvas.enabled = false;
        clickSoundEffect.Play();
    }

    public void onQuitButtonPressed()
    {
        Application.Quit();
    }
}
