/*
 * Runs the main menu screen with one panel current at a time. Each Open method animates from the
 * current panel to another and selects the new panel's first item. Start restores time scale,
 * clears leftover tweens, hides every panel and then shows only MainMenu. The controls menu works
 * differently: it hides the current panel and later reshows it, leaving currentMenu unchanged.
 * Every panel switched to here needs a MenuBehaviour component, because SelectFirstObject is
 * called on it.
 */
using UnityEngine;
using DG.Tweening;

public class MenuManagerBehaviour : MonoBehaviour
{
    public float TransitionTime;

    public GameObject BetaMessage;
    public GameObject MainMenu;
    public GameObject OptionsMenu;
    public GameObject GraphicsMenu;
    public GameObject UpgradesMenu;
    public GameObject Credits;
    public GameObject AudioMenu;
    public GameObject ResetDataMenu;

    private GameObject currentMenu;


    // Use this for initialization
    void Start ()
    {
        // DOTween runs on scaled time by default, so the menu tweens would not advance if the time
        // scale were left at zero.
        Time.timeScale = 1.0f;
        // Kills every active tween, including any still running from an earlier scene.
        DOTween.Clear();
        Cursor.visible = true;
        currentMenu = MainMenu;
        //Initialise all menus to off
        OptionsMenu.SetActive(false);
        GraphicsMenu.SetActive(false);
        UpgradesMenu.SetActive(false);
        Credits.SetActive(false);
        AudioMenu.SetActive(false);
        MainMenu.SetActive(false);
        ResetDataMenu.SetActive(false);
        BetaMessage.SetActive(false);

        currentMenu.SetActive(true);
        currentMenu.GetComponent<MenuBehaviour>().SelectFirstObject();
    }
	
    public void OpenDiscord()
    {
        Application.OpenURL("https://discord.gg/StudioCommunity");
    }

    public void OpenReset()
    {
        TransitionMenu(currentMenu, ResetDataMenu);
    }

    public void OpenAudio()
    {
        TransitionMenu(currentMenu, AudioMenu);
    }

    public void OpenCredits()
    {
        TransitionMenu(currentMenu, Credits);
    }

    public void OpenUpgradesMenu()
    {
        TransitionMenu(currentMenu, UpgradesMenu);
    }

    public void OpenGraphicsMenu()
    {
        TransitionMenu(currentMenu, GraphicsMenu);
    }

    public void OpenOptionsMenu()
    {
        TransitionMenu(currentMenu, OptionsMenu);
    }

    public void OpenMainMenu()
    {
        TransitionMenu(currentMenu, MainMenu);
    }

    /// <summary>
    /// No animation and no change to currentMenu, so CloseControlsMenu brings back the same panel.
    /// </summary>
    public void OpenControlsMenu()
    {
        CloseCurrentMenu();
    }

    public void CloseControlsMenu()
    {
        OpenCurrentMenu();
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void DeleteSaveData()
    {
        // Reloading the launch scene lets scripts that read "saveData" in Start see that the save
        // is gone.
        SaveGameSystem.DeleteSaveGame("saveData");
        FindObjectOfType<ProgressSceneLoader>().LoadScene("LaunchMenu");
    }

    private void CloseCurrentMenu()
    {
        currentMenu.SetActive(false);
    }

    private void OpenCurrentMenu()
    {
        currentMenu.SetActive(true);
        currentMenu.GetComponent<MenuBehaviour>().SelectFirstObject();
    }

    private void TransitionMenu(GameObject menuStart, GameObject menuEnd)
    {
        AnimateMenus(menuStart, menuEnd);
        // currentMenu changes before the animation ends, so another Open during a transition
        // animates from the new panel.
        currentMenu = menuEnd;
        currentMenu.GetComponent<MenuBehaviour>().SelectFirstObject();
    }

    private void AnimateMenus(GameObject menuStart, GameObject menuEnd)
    {
        // The old panel shrinks to zero width, then the new one grows, then the old one is
        // deactivated, taking 2 × TransitionTime in all. The new panel is active at once but
        // starts at zero x-scale, so it stays invisible until its tween runs.
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(menuStart.transform.DOScaleX(0.0f,TransitionTime).SetEase(Ease.OutExpo));
        menuEnd.SetActive(true);
        menuEnd.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        mySequence.Append(menuEnd.transform.DOScaleX(1.0f, TransitionTime).SetEase(Ease.InExpo));
        mySequence.AppendCallback(() => menuStart.SetActive(false));
    }
}
