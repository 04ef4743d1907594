/*
 * Provides two button callbacks: one loads the scene at build index sceneNum, the other quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneButton : MonoBehaviour
{
    public int sceneNum;

    public void ChangeScene()
    {
        SceneManager.LoadScene(sceneNum);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
