/*
 * Escape toggles a pause overlay that freezes the game by setting Time.timeScale to 0, and
 * resuming restores it to 1. While paused, one of two panels is shown: the pause panel or the
 * controls panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenu;
    public bool isPaused;
    public GameObject controlsCanvas;
    public GameObject pauseCanvas;

    [SerializeField] protected AudioSource clickSoundEffect;

    // Start is called before the first frame update
    void Start()
    {
        pauseMenu.SetActive(false);
        controlsCanvas.SetActive(false);
        pauseCanvas.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // isPaused is the class's only record of state, so it must stay in step when buttons call
        // PauseGame or ResumeGame directly.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("escape pressed");
            if (isPaused)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();

            }
        }
    }

    public void PauseGame()
    {
        pauseMenu.SetActive(true);
        controlsCanvas.SetActive(false);
        pauseCanvas.SetActive(true);
        Time.timeScale = 0f;
        isPaused = true;
    }

    public void ResumeGame()
    {
        pauseMenu.SetActive(false);
        controlsCanvas.SetActive(false);
        pauseCanvas.SetActive(false);
        Time.timeScale = 1f;
        clickSoundEffect.Play();
        isPaused = false;
    }

    public void GoToMainMenu()
    {
        // timeScale is global and survives scene loads, so it is reset first; otherwise the menu
        // would start frozen.
        Time.timeScale = 1f;
        clickSoundEffect.Play();
        SceneManager.LoadScene("StartMenu");
    }

    /// <summary>
    /// Swaps the panels without touching timeScale or isPaused; GoBack reverses the swap.
    /// </summary>
    public void OpenControls()
    {
        controlsCanvas.SetActive(true);
        pauseCanvas.SetActive(false);


    }

    public void GoBack()
    {
        controlsCanvas.SetActive(false);
        pauseCanvas.SetActive(true);
    }

    public void QuitGame()
    {
        clickSoundEffect.Play();
        Application.Quit();
    }
}
