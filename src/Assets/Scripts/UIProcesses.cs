using UnityEngine;

public class UIProcesses : MonoBehaviour
{
    public GameObject GamePlayCanvasObject;
    public GameObject GameOverCanvasObject;

    /// <summary>
    /// GamePlayUI() shows the play canvas and hides the game over one.
    /// </summary>
    public void GamePlayUI()
    {
        GamePlayCanvasObject.SetActive(true);
        GameOverCanvasObject.SetActive(false);
    }

    /// <summary>
    /// GameOverCanvas() shows the game over canvas and stops the checkpoint timer.
    /// </summary>
    public void GameOverCanvas()
    {
        GetComponent<GameManager>().PauseTimer = true;
        GamePlayCanvasObject.SetActive(false);
        GameOverCanvasObject.SetActive(true);
    }
}
