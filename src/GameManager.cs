using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// This class manages the GameManager prefab
// It has a singleton setup, making it easy to communicate with the score,
// difficulty level, game manager, etc
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The first GameManager sets this; any later duplicate destroys itself in Awake.
    /// </summary>
    public static GameManager Instance { get; private set; }

    //general variables
    public float scrollSpeed;
    public float maxScrollSpeed;
    public float speedIncrease;

    //the fade timer for music (difficulty phases occur per scene and require music fading)
    public float musicFadeTimer;

    //variables helping trigger different game interactions
    public bool isDragging;
    public bool isDraggingPitfallObject;
    public bool isTouching;
    public bool hasSabretooth;
    public bool bossLevel;
    public bool hasPitfallMarker;

    private bool atMaxSpeed;

    //score related variables
    public int score;
    public int highScore;
    private int targetScore;
    public int scoreToReachNextLevel;

    public bool increaseScore = true;

    //text components for score / currency
    public Text scoreText;
    public Text highScoreText;
    public Text currencyText;
    public Text gameOverScoreText;

    public GameObject objectHolder;

    private float lastUpdate;

    //spawner objects
    private ClusterSpawner clusterSpawner;
    private ObjectSpawner objectSpawner;

    //assigned from the inspector, storm prefab that allows the player to push objects around
    [SerializeField]
    private GameObject storm;
    private GameObject stormInstance;

    [SerializeField]
    private bool addedLevel;
    [SerializeField]
    private int difficultyLevel;

    //chance that currency spawns
    public float currencySpawnChance;

    //holds cluster difficulty
    public string previousClusterDifficulty;

    //true while a game is being played
    public bool startedGame;

    //variable controlling how many additional obstacles are spawned
    public int obstacleIncreaseAmount;

    public int currency;

    //singleton set up to get a reference of the game manager instance from other scripts
    //the instance will instantiate and play the appropriate sound and load the appropriate actions
    void Awake()
    {
        // Frame rate is capped at 60. The score interval in Update is time based, so score speed
        // does not depend on this cap.
        Application.targetFrameRate = 60;

        //assignment for cluster / object spawner for game scene. In the 
        //game over scene, there is no cluster or object spawner. This if
        //statement will prevent a null pointer exception
        if (SceneManager.GetActiveScene().name == "GameScene" || SceneManager.GetActiveScene().name == "ralletro" || SceneManager.GetActiveScene().name == "animations")
        {
            clusterSpawner = GameObject.FindWithTag("ObjectSpawner").GetComponent<ClusterSpawner>();
            objectSpawner = GameObject.FindWithTag("ObjectSpawner").GetComponent<ObjectSpawner>();
        }

        //ensure that there are not multiple game manager singletons
        if (Instance == null) 
        {
            Instance = this;
            score = 0;
            addedLevel = false;
            targetScore = scoreToReachNextLevel;
            startedGame = false;
            atMaxSpeed = false;

            GameObject.Find("Menu").GetComponent<AudioSource>().volume = 0.75f;
        } else 
        {
            // A duplicate is removed immediately, but the rest of Awake still runs on it
            // afterwards, including the PlayerPrefs reads.
            DestroyImmediate(gameObject);
        }

        //initialize score
        if (PlayerPrefs.HasKey("highScore"))
        {
            highScore = PlayerPrefs.GetInt("highScore");
        }

        if(PlayerPrefs.HasKey("currency"))
        {
            currency = PlayerPrefs.GetInt("currency");
        }
    }

    void Update()
    {

        //managing score in ui, only increase score every interval, this prevents the score to appear 
        //askward (hard to see the different values rapidly)
        if (Time.time - lastUpdate >= 0.05f && startedGame)
        {
            if (increaseScore)
            {
                score += 1;
            }
            if (score > highScore)
            {
                highScore = score;
                // The best score is saved the moment it is passed, so it survives even if the game
                // is closed without reaching game over.
                PlayerPrefs.SetInt("highScore", highScore);
            }
            scoreText.text = score.ToString();
            highScoreText.text = highScore.ToString();
            currencyText.text = "Currency: " + currency;

            lastUpdate = Time.time;
        }


        //forwards touch or mouse input to the storm handling
        if (Input.touchCount > 0)
        {
            // On touch devices the first touch's phase is used, but the position is read from
            // Input.mousePosition, which Unity maps to the primary touch.
            HandleTouch(Camera.main.ScreenToWorldPoint(Input.mousePosition), Input.GetTouch(0).phase);
        }
        else if (Input.GetMouseButtonDown(0))
        {
            HandleTouch(Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
        }
        else if (Input.GetMouseButton(0))
        {
            HandleTouch(Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            HandleTouch(Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
        }

        //press esc to restart the game
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("GameScene");
        }

        //add difficulty level if target score equals the difficulty levels
        //(e.g score 0, difficulty level 1, score 2: add clusters (e.g. switch from easy clusters to average clusters)
        if (score >= targetScore && !addedLevel)
        {
            AddDifficultyLevel();
            AdjustScrollSpeed(speedIncrease);
            // Targets are evenly spaced. For example, with scoreToReachNextLevel = 100 the levels
            // are added at scores 100, 200, 300 and so on.
            targetScore += scoreToReachNextLevel;
        }
    }

    //custom score adder
    public void AddScore(int amount)
    {
        score += amount;
    }

    public int GetScore()
    {
        return score;
    }

    //displays game over screen and disables game interactions
    public void GameOver()
    {
        DestroyExistingObjects();
        if (clusterSpawner != null && objectSpawner != null)
        {
            clusterSpawner.StopSpawner();
            objectSpawner.StopSpawner();
        }
        scrollSpeed = 0;
        maxScrollSpeed = 0;
        // This pushes the zero scroll speed to every existing scrolling object so they stop at
        // game over.
        AdjustExistingObjects();
        Instance.startedGame = false;

        //canvas contains final score, restart button, and play button.
        Canvas canvas = GameObject.FindWithTag("GameOver").GetComponent<Canvas>();
        canvas.enabled = true;

        //assigns the final score
        gameOverScoreText.text = score.ToString();

        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            Canvas scoreCanvas = GameObject.Find("ScoreCanvas").GetComponent<Canvas>();
            scoreCanvas.enabled = false;
        }

    }

    //managing the restarting of the game. The game starts to scroll
    //when restart button is clicked. Interactions with the game are
    //also enabled.
    public void StartGame()
    {
        if (clusterSpawner != null && objectSpawner != null)
        {
            clusterSpawner.StartSpawner();
            objectSpawner.StartSpawner();
        }

        Instance.startedGame = true;

        GameObject.Find("Menu").GetComponent<AudioSource>().Stop();

        GameObject.Find("Layer0").GetComponent<MusicManager>().SetMaximumVolume();
        GameObject.Find("Layer1").GetComponent<MusicManager>().SetMaximumVolume();

        AudioSource[] audioSources = GameObject.Find("MusicLayers").GetComponentsInChildren<AudioSource>();

        foreach (AudioSource audioSource in audioSources)
        {
            // The Menu source is skipped because it was just stopped. All other layers start
            // together so they stay in sync, and their volumes are controlled by the MusicManager
            // fades.
            if (audioSource.gameObject.name != "Menu")
            {
                audioSource.Play();
            }
        }
    }

    //storm is the prefab that interacts like mouse drag in unity to push objects around
    //code is similar to drag controller, set layers, instantiate / destroy words very similarly as well
    private void HandleTouch(Vector3 touchPosition, TouchPhase touchPhase)
    {
        switch (touchPhase)
        {
            case TouchPhase.Began:
                // Began must come before Moved and Ended, because those two use stormInstance.
                // Each touch creates one storm, and the storm destroys itself on Ended.
                stormInstance = Instantiate(storm, touchPosition, Quaternion.identity);
                break;
            case TouchPhase.Moved:
                stormInstance.GetComponent<Rigidbody2D>().MovePosition(touchPosition);
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                stormInstance.SendMessage("Destroy");
                break;
        }
    }

    //destroys objects in holder when play again is clicked
    public void DestroyExistingObjects() 
    {
        // Destroy is deferred to the end of the frame, so iterating the children while destroying
        // them is allowed here.
        foreach (Transform child in objectHolder.transform)
        {
            Destroy(child.gameObject);
        }
    }

    //controls changing difficulty level, difficulty level controls what clusters can spawn
    //levels 2 to 5 switch to average, medium, hard and extreme clusters and fade in a music layer
    //from level 6 on, every even level switches to boss clusters
    public void AddDifficultyLevel()
    {
        // Each level is handled once, as the count passes it. Odd levels above 5 change nothing.
        difficultyLevel += 1;

        if (difficultyLevel == 2)
        {
            clusterSpawner.SetClusters("average");
            Instance.previousClusterDifficulty = "easy";
            StartCoroutine(GameObject.Find("Layer2").GetComponent<MusicManager>().FadeIn(musicFadeTimer));
        } else if (difficultyLevel == 3)
        {
            clusterSpawner.SetClusters("medium");
            Instance.previousClusterDifficulty = "average";
            StartCoroutine(GameObject.Find("Layer3").GetComponent<MusicManager>().FadeIn(musicFadeTimer));
        } else if (difficultyLevel == 4)
        {
            clusterSpawner.SetClusters("hard");
            Instance.previousClusterDifficulty = "medium";
            StartCoroutine(GameObject.Find("Layer4").GetComponent<MusicManager>().FadeIn(musicFadeTimer));
        } else if(difficultyLevel == 5)
        {
            clusterSpawner.SetClusters("extreme");
            Instance.previousClusterDifficulty = "hard";
            StartCoroutine(GameObject.Find("Layer5").GetComponent<MusicManager>().FadeIn(musicFadeTimer));
        }
    
        //boss level on every even difficulty level after level 5
        if (difficultyLevel > 5 && difficultyLevel % 2 == 0)
        {
            Instance.previousClusterDifficulty = "extreme";
            clusterSpawner.SetClusters("boss");
            StartCoroutine(GameObject.Find("Layer6").GetComponent<MusicManager>().FadeIn(musicFadeTimer));
        }
    }

    //modification to scroll speed
    private void AdjustScrollSpeed(float value)
    {
        if(scrollSpeed > maxScrollSpeed)
        {
            // The speed moves toward maxScrollSpeed by value and is clamped at it, so it never
            // passes it.
            if ((scrollSpeed -= value) < maxScrollSpeed)
            {
                scrollSpeed = maxScrollSpeed;
                atMaxSpeed = true;
            }
            AdjustExistingObjects();
        }
        addedLevel = true;
        //this allows for next level to be added, allows for setting delay (gsme needs to drop objects)
        Invoke("ResetAddedLevel", 1f);
    }

    //adjust scroll speed for existing objects
    //objects created are time dependent. so this
    //change will ensure all objects travel at the same speed
    public void AdjustExistingObjects() 
    {
        // Objects read the scroll speed only in Start, so objects that already exist have to be
        // updated here.
        ScrollingObjectController[] existingObjects = (ScrollingObjectController[])FindObjectsOfType(typeof(ScrollingObjectController));
        foreach(ScrollingObjectController scrollingObjectController in existingObjects)
        {
            scrollingObjectController.SetScrollSpeed(Instance.scrollSpeed);
        }
    }

    //allows for level to be added for incumming level
    private void ResetAddedLevel()
    {
        addedLevel = false;
    }

    public int GetDifficultyLevel()
    {
        return difficultyLevel;
    }

    //return the current amount of currency that the player owns
    public int GetCurrency()
    {
        return currency;
    }

    //adjust the currency by value and save it
    public void ChangeCurrencyByValue(int value)
    {
        currency += value;
        PlayerPrefs.SetInt("currency", currency);
    }

    //this coroutine is never used
    private IEnumerator HideCanvas(GameObject canvas)
    {
        yield return new WaitForSeconds(3);
        canvas.GetComponent<Canvas>().enabled = false;
    }

    //this method manages transiting from regular platforming level to boss level
    //exisiting objects (ones on screen) keep travelling the same way, but object
    //spawn points trigger the entrance of the boss level fighting arena, then returns the
    //regular platforming level 
    public void RotateScroll()
    {
        GameObject objectSpawnPoint = GameObject.Find("ObjectSpawnPoint");
        if (Instance.bossLevel)
        {
            // During the boss stage the scroll direction is reversed (+4) and the player faces the
            // other way. The spawn point moves 70 units, and the return path undoes both.
            Instance.scrollSpeed = 4f;
            Instance.maxScrollSpeed = 4f;
            GameObject.Find("player").transform.Rotate(new Vector3(0f, 180f, 0f));
            objectSpawnPoint.transform.position = new Vector3(objectSpawnPoint.transform.position.x - 70f, objectSpawnPoint.transform.position.y, 0f);
        } else
        {
            Instance.scrollSpeed = -4f;
            Instance.maxScrollSpeed = -4f;
            GameObject.Find("player").transform.Rotate(new Vector3(0f, -180f, 0f));
            objectSpawnPoint.transform.position = new Vector3(objectSpawnPoint.transform.position.x + 70f, objectSpawnPoint.transform.position.y, 0f);

            // Layer6 fades out only on return from the boss stage, which pairs it with the fade-in
            // in AddDifficultyLevel.
            StartCoroutine(GameObject.Find("Layer6").GetComponent<MusicManager>().FadeOut(musicFadeTimer));
        }

        Instance.AdjustExistingObjects();

        //spawns a random cluster of level difficult (e.g. extreme level)
        clusterSpawner.SpawnRandomCluster();
    }

    public void AddToScore(int amount)
    {
        score += amount;
    }

    //allows for adjustment to score to next level
    public void AdjustTargetScore(int amount)
    {
        targetScore += amount;
    }
}
