using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonController : MonoBehaviour {
    public GameObject mainMenuCanvas;
    public GameObject scoreCanvas;
    public GameObject tutorialCanvas;

    /// <summary>
    /// Activates and desactives canvas for start game
    /// </summary>
    public void PlayGame() {
        // Canvases are switched on and off through their enabled flag rather than by deactivating
        // the objects.
        GameManager.Instance.StartGame();
        mainMenuCanvas.GetComponent<Canvas>().enabled = false;   
        scoreCanvas.GetComponent<Canvas>().enabled = true;
        // Resets the time scale in case an earlier state paused time.
        Time.timeScale = 1;
        // Should start from the first difficulty
        GameManager.Instance.AddDifficultyLevel();
    }

    public void ResetGame() {
        // The scene reload only takes effect at the end of the frame, so the score is reset on the
        // GameManager instance that is current at that moment.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        GameManager.Instance.score = 0;
    }

    public void OpenTutorial() {
        mainMenuCanvas.GetComponent<Canvas>().enabled = false;
        tutorialCanvas.GetComponent<Canvas>().enabled = true;
        // Tut1 is the first slide shown; the other slides have to be disabled already.
        GameObject.Find("Tut1").GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// Loads the desired slide in the tutorial canvas according to the number given.
    /// </summary>
    public void LoadTutorialSlide(int number) {
        GameObject[] tutorials = GetAllTutorials();
        foreach (GameObject tutorial in tutorials) {
            // Slides are matched by name, "Tut" plus the number, among the objects tagged
            // TutorialCanvas; any other number hides every slide.
            if (tutorial.name != "Tut" + number.ToString()) {
                tutorial.GetComponent<Canvas>().enabled = false;
            } else {
                tutorial.GetComponent<Canvas>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Makes all the canvases with the TutorialCanvas tag iterate deactivate them and activate main menu.
    /// </summary>
    public void Return() {
        GameObject[] tutorials = GetAllTutorials();

        mainMenuCanvas.GetComponent<Canvas>().enabled = true;
        tutorialCanvas.GetComponent<Canvas>().enabled = false;
        foreach (GameObject tutorial in tutorials) {
            tutorial.GetComponent<Canvas>().enabled = false;
        }
    }

    /// <summary>
    /// Returns all the games objects with the tutorial canvas tag.
    /// </summary>
    /// <returns> GameObject array </returns>
    private GameObject[] GetAllTutorials() {
        return GameObject.FindGameObjectsWithTag("TutorialCanvas");
    }

    public void QuitGame() {
        Application.Quit();
    }
}
