/*
 * Hides the level-select canvas on load; the lets-go handler plays a click and shows it in place
 * of the information canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class Information : MonoBehaviour
{
    [SerializeField] private AudioSource clickSound;

    public Canvas levelSelectCanvas;
    public Canvas informationCanvas;

    private void Awake()
    {
        levelSelectCanvas.enabled = false;
    }

    public void onLetsGoPressed()
    {
        clickSound.Play();
        levelSelectCanvas.enabled = true;
        informationCanvas.enabled = false;
    }
}
