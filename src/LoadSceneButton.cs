/*
 * Makes the attached Button hide itself and ask the scene's ProgressSceneLoader to load the scene
 * named in sceneToLoad.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadSceneButton : MonoBehaviour
{
    [SerializeField]
    string sceneToLoad;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(LoadScene);
    }

    public void LoadScene()
    {
        gameObject.SetActive(false);
        FindObjectOfType<ProgressSceneLoader>().LoadScene(sceneToLoad);
    }
}
