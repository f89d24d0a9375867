using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene in the background while its panel shows the progress.
/// </summary>
public class ProgressSceneLoader : MonoBehaviour
{
    public GameObject LoadingPanel;
    public Slider ProgressSlider;

    public void LoadScene(string sceneName)
    {
        LoadingPanel.SetActive(true);
        ProgressSlider.value = 0f;
        StartCoroutine(LoadSceneCoroutine(sceneName));
    }

    IEnumerator LoadSceneCoroutine(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            // Loading stops at 0.9 until the scene activates, so 0.9 fills the bar.
            ProgressSlider.value = Mathf.Clamp01(operation.progress / 0.9f);
            yield return null;
        }
        ProgressSlider.value = 1f;
    }
}
