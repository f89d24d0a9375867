/*
 * Shows story pages from a text asset in a panel that takes the leaderboard's place. Each line of
 * the asset is one page, and literal "\n" pairs inside a line become real line breaks. SwitchOn
 * starts at MyStoryNumPage1, grows the panel and collapses the leaderboard. AdvancePage wraps from
 * MyStoryNumLastPage back to the first page and plays a shrink-then-grow flip. Showing the asset's
 * final line unlocks an achievement.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class MenuScreenStoryButtonBehaviour : MonoBehaviour
{
    public GameObject Leaderboard;
    public GameObject MyStoryPanel;
    public TextMeshProUGUI StoryTextBox;
    public TextAsset MenuStoryTextAsset;

    public float TransitionTime;

    public int MyStoryNumPage1;
    public int MyStoryNumLastPage;
    private int currentPage;
    

    private string[] storyArray;

    // Use this for initialization
    void Start ()
    {
        MyStoryPanel.transform.localScale.Set(0.0f, 1.0f, 1.0f);
        // "\n"[0] is the newline character, so each line of the asset becomes one array entry.
        storyArray = MenuStoryTextAsset.text.Split("\n"[0]);
    }

    public void SwitchOn()
    {
        
        currentPage = MyStoryNumPage1;
        UpdateText();
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(MyStoryPanel.transform.DOScaleX(1.0f, TransitionTime).SetEase(Ease.InExpo));
        Leaderboard.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
    }

    public void SwitchOff()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(MyStoryPanel.transform.DOScaleX(0.0f, TransitionTime).SetEase(Ease.OutExpo));
        Leaderboard.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void AdvancePage()
    {
        currentPage++;
        // With first page 2 and last page 5, advancing from 5 gives 6, which wraps to 2. Both
        // bounds index storyArray, so they must stay below its length.
        if(currentPage > MyStoryNumLastPage)
        {
            currentPage = MyStoryNumPage1;
        }
        UpdateText();

        // The text is swapped before the flip starts, so the new page is already visible as the
        // panel shrinks.
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(MyStoryPanel.transform.DOScaleX(0.0f, TransitionTime).SetEase(Ease.OutExpo));
        mySequence.Append(MyStoryPanel.transform.DOScaleX(1.0f, TransitionTime).SetEase(Ease.InExpo));
    }

    private void UpdateText()
    {
        StoryTextBox.text = "<line-indent=10%><line-height=150%>" + storyArray[currentPage].Replace("\\n", "\n");
        CheckForAchievement();
    }

    private void CheckForAchievement()
    {
        // Keyed to the asset's last line rather than MyStoryNumLastPage, so the achievement fires
        // only if paging can reach that line.
        if(currentPage == storyArray.Length-1)
        {
            SteamManagerBehaviour.UnlockAchievement("BOOK_WORM_1_8");
        }
    }
}
