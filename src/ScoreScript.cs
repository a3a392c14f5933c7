using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Carries the score between levels through the PlayerPrefs key "Score". A level ends by timer or
/// by kill target, chosen by gameOverByTimer.
/// </summary>
public class ScoreScript : MonoBehaviour
{
    public Text scoreText;
    public Text timerText;
    public float timer;
    public int score = 0;

    //A level has an objective (Objective-based)
    public bool gameOverByTimer = false; //Time-based level
    public int scoreToGameOver = 10;
    public float timeToGameOver = 10; //At this point, the level should be over
    private int scoreThisLevel = 0;
    // Start is called before the first frame update
    void Start()
    {
        score = PlayerPrefs.GetInt("Score");
        timer = timeToGameOver;
        // Adding 0 only refreshes the score text with the carried-over total.
        AdjustScore(0);
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        timerText.color = Color.yellow;
        if(gameOverByTimer) timerText.text = "Timer: " + timer.ToString("F0");
        else timerText.text = "Score: " + scoreThisLevel + " out of " + scoreToGameOver;

        //Out of time? Go to the next level
        if (timer <= 0 && gameOverByTimer)
        {
            // The red warning branch runs only while time remains, from 3 seconds down.
            LoadNextLevel();
        }
        else if(timer <= 3 && gameOverByTimer)
        {
            timerText.color = Color.red;
        }else if(scoreThisLevel >= scoreToGameOver && !gameOverByTimer)
        {
            LoadNextLevel();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape reloads the level. The saved Score is untouched, so the reload starts from
            // the score held on entering the level.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    public void LoadNextLevel()
    {
        //Save the score
        PlayerPrefs.SetInt("Score", score);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void GameOver()
    {
        //Save score
        PlayerPrefs.SetInt("Score", score);
        // The game-over scene must be the last one in Build Settings.
        SceneManager.LoadScene(SceneManager.sceneCountInBuildSettings - 1);
    }
    public void AdjustScore(int adj)
    {
        score += adj;
        scoreThisLevel += adj;
        scoreText.text = "Score: " + score;
    }

    private void OnApplicationQuit()
    {
        // Quitting clears the carried score, so the next launch starts at zero.
        PlayerPrefs.SetInt("Score", 0);
    }
}
