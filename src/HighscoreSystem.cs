/*
 * On the end screen, shows the score carried over in PlayerPrefs next to the stored highscore and
 * saves a new highscore when it is beaten. It also reloads the first scene on request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HighscoreSystem : MonoBehaviour
{
    public Text scoreText;
    public Text highscoreText;
    private int score;
    private int highscore;

    void Start()
    {
        score = PlayerPrefs.GetInt("Score");
        highscore = PlayerPrefs.GetInt("Highscore");
        //Compare
        if(score > highscore)
        {
            PlayerPrefs.SetInt("Highscore", score);
            highscore = score; //Sync the new highscore with the variable
        }
        scoreText.text = "Score: " + score;
        highscoreText.text = "Highscore: " + highscore;

        // Clears the carried score so that the next run starts from zero.
        PlayerPrefs.SetInt("Score", 0);
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(0);
    }
}
