/*
 * Runs the in-game HUD and the end screens. Every frame it updates the timer text and moves an
 * arrow that sits at the screen edge nearest the closest capital ship. Other code calls in to set
 * score and multiplier text, to show split and last-run lines for a fixed time, and to run a
 * scale-in and scale-out message banner. Awake must run before these calls, because it caches
 * managers and camera borders and hides or zeroes the alpha of every end-screen element. The end
 * screens are then faded in with DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// D6 pads with zeros to six digits, so 1234 becomes 001234; longer numbers are not cut.
    /// </summary>
    public static string ScoreToString(int score)
    {
        return score.ToString("D6");
    }
    public float GoodEndScreenTime;
    public float ArrowSpeed;
    public float TimeToShowSplitTime;
    public float TimeToShowLastRun;
    public float TextTweenTime;
    public int BaseMultiplierFontSize;
    public int MultiplierFontSizeIncreasePerLevel;
    public PlayerShipManager PlayerShip;
    public Camera Cam;
    public Transform CamTr;
    //arrow pointing to cap ship
    public GameObject ArrowSprite;
    public float ArrowOffset;
    public Transform ArrowTr;

    //score,multiplier on top of screen
    public TextMeshProUGUI ScoreText, MultiplierText;

    //timer
    public TextMeshProUGUI TimerText;
    public TextMeshProUGUI SplitTimerText;
    public TextMeshProUGUI LastCycleText;

   

    //message text
    public TextMeshProUGUI MessageText;
    
    //death screen items
    public Image DeathScreenBackground;
    public TextMeshProUGUI DeathScreenText;
    public TextMeshProUGUI GoodEndScreenText;
    public float DeathScreenTime;

    public Image DeathScreenImage;
    public Image GoodEndScreenImage;

    public GameObject DeathScreenMenu;
    public GameObject DeathScreenDarkOliviaAlive, DeathScreenDarkOliviaDead;

    private Vector3 v3T1, v3T2;
    private float leftBorder, rightBorder, topBorder, bottomBorder;

    private GameTimeManager GTM;

    private WaitForSeconds splitTimeWaiter, lastRunTimeWaiter;

    private Color tempColor;

    private string endScreenString;


    private SoundManager Sm;
    // Use this for initialization
    void Awake()
    {
        Sm = GameObject.Find("SoundManager").GetComponent<SoundManager>();


        GTM = GameObject.Find("GameTimeManager").GetComponent<GameTimeManager>();

        
        // The borders are stored as offsets from the camera centre and computed only once, so the
        // arrow clamp assumes the view size does not change after Awake.
        leftBorder = Cam.ViewportToWorldPoint(new Vector3(0, 0, Cam.nearClipPlane)).x - CamTr.position.x;
        rightBorder = Cam.ViewportToWorldPoint(new Vector3(1, 0, Cam.nearClipPlane)).x - CamTr.position.x;
        topBorder = Cam.ViewportToWorldPoint(new Vector3(0, 1, Cam.nearClipPlane)).y - CamTr.position.y;
        bottomBorder = Cam.ViewportToWorldPoint(new Vector3(0, 0, Cam.nearClipPlane)).y - CamTr.position.y;

        CamTr = Cam.transform;

        ArrowTr = ArrowSprite.transform;
        v3T1 = PlayerShip.gameObject.transform.position;
        ArrowTr.position = v3T1;

        SplitTimerText.gameObject.SetActive(false);
        LastCycleText.gameObject.SetActive(false);

        splitTimeWaiter = new WaitForSeconds(TimeToShowSplitTime);
        lastRunTimeWaiter = new WaitForSeconds(TimeToShowLastRun);

        // Alpha is set to zero here so the later DOFade calls to 1 animate from fully transparent.
        tempColor = DeathScreenBackground.color;
        tempColor.a = 0;
        DeathScreenBackground.color = tempColor;

        tempColor = DeathScreenImage.color;
        tempColor.a = 0;
        DeathScreenImage.color = tempColor;

        tempColor = GoodEndScreenImage.color;
        tempColor.a = 0;
        GoodEndScreenImage.color = tempColor;

        GoodEndScreenText.gameObject.SetActive(false);

        DeathScreenText.gameObject.SetActive(false);
        DeathScreenMenu.gameObject.SetActive(false);

        // An x scale of zero hides the banner, and DisplayMessage treats it as the sign that no
        // message is showing.
        MessageText.transform.localScale = new Vector3(0, 1, 1);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // The arrow is hidden when there is no closest capital ship or when GameManager.Cycle28 is
        // set.
        if(PlayerShip.ClosestCapitalShip && !GameManager.Cycle28)
        {
            UpdateArrowToClosestShip(Time.deltaTime);
        }
        else
        {
            ArrowSprite.SetActive(false);
        }

        UpdateTimerText();

    }
    public void UpdateArrowToClosestShip(float dt)
    {
        // The arrow shows only while the capital ship's sprite is off screen, but its position
        // keeps being tracked either way.
        if(!PlayerShip.ClosestCapitalShipSprite.isVisible)
        {
            ArrowSprite.SetActive(true);
        }
        else
        {
            ArrowSprite.SetActive(false);
        }

        
            


        //check to see if ship will be on screen
        v3T1.x += (Mathf.Clamp(PlayerShip.ClosestCapitalShip.position.x, CamTr.position.x + leftBorder + ArrowOffset, CamTr.position.x + rightBorder - ArrowOffset) - v3T1.x) * dt * ArrowSpeed;
        v3T1.y += (Mathf.Clamp(PlayerShip.ClosestCapitalShip.position.y, CamTr.position.y + bottomBorder + ArrowOffset, CamTr.position.y + topBorder - ArrowOffset) - v3T1.y) * dt * ArrowSpeed;

        ArrowTr.position = v3T1;

        v3T2.x = 0;
        v3T2.y = 0;
        v3T2.z = HelperFunctions.AngleToTarget(PlayerShip.ClosestCapitalShip.position, ArrowTr.position);

        ArrowTr.eulerAngles = v3T2;
        
    }

    /// <summary>
    /// The unlock line is added only together with a new best. For example, a score of 1500 with no
    /// new best gives "Last Cycle: 001500" followed by the stored personal best on the next line.
    /// </summary>
    public string GetLastRunString(int score, Cycle28SaveData gameData, bool newHighScore, bool newUnlock)
    {

        endScreenString = "Last Cycle: ";

        endScreenString += ScoreToString(score) + "\n";

        if(newHighScore)
        {
            endScreenString += "NEW PERSONAL BEST";

            if(newUnlock)
            {
                endScreenString += " = NEW UPGRADE UNLOCKED!\nEQUIP IN PAUSE MENU";
            }
       
        }
        else
        {
            endScreenString += "Personal Best: " + ScoreToString(gameData.HighScore);
        }

        return endScreenString;
   
     }


    /// <summary>
    /// Shows the good ending. The background fades in quickly with an out curve, and the image
    /// fades in over GoodEndScreenTime with an in curve while the text slides to local y 0.
    /// </summary>
    public void ShowGoodEndScreen()
    {
        Cursor.visible = true;

        Sm.MuteSoundEffects();

        GoodEndScreenText.gameObject.SetActive(true);
        GoodEndScreenText.transform.DOLocalMoveY(0,GoodEndScreenTime);

        DeathScreenMenu.gameObject.SetActive(true);


        DeathScreenBackground.DOFade(1, DeathScreenTime * 0.3f).SetEase(Ease.OutExpo);
        GoodEndScreenImage.DOFade(1, GoodEndScreenTime).SetEase(Ease.InQuart);
    }

    
    public void ShowEndGameScreen(int score, Cycle28SaveData gameData, bool newHighScore, bool newUnlock, bool darkOliviaDead)
    {
        Cursor.visible = true;

        Sm.MuteSoundEffects();

        // The string is built into the shared endScreenString field, which StartSplitTimerText
        // also overwrites.
        endScreenString = GetLastRunString(score, gameData, newHighScore, newUnlock);

        DeathScreenText.gameObject.SetActive(true);
        DeathScreenMenu.gameObject.SetActive(true);

        DeathScreenText.text = endScreenString;

        // Exactly one of the two portrait objects is switched on here, depending on the flag.
        if(darkOliviaDead)
        {
            DeathScreenDarkOliviaDead.SetActive(true);
        }
        else
        {
            DeathScreenDarkOliviaAlive.SetActive(true);
        }

        // Both fades take 30 percent of DeathScreenTime.
        DeathScreenBackground.DOFade(1, DeathScreenTime * 0.3f).SetEase(Ease.OutExpo);
        DeathScreenImage.DOFade(1, DeathScreenTime * 0.3f).SetEase(Ease.OutExpo);
    }
    public void UpdateScoreText(int score)
    {
        ScoreText.text = ScoreToString(score);
    }

    public void UpdateMultiplierText(int multiplier)
    {
        // The font grows linearly with the multiplier, so with base 36 and 4 per level, a
        // multiplier of 3 gives size 48.
        MultiplierText.fontSize = BaseMultiplierFontSize + multiplier * MultiplierFontSizeIncreasePerLevel;
        MultiplierText.text = "x " + multiplier.ToString();
    }

    public void StartLastRunText(string text)
    {
        LastCycleText.text = text;
        StartCoroutine(ShowLastRunText());
    }

    /// <summary>
    /// The text is shown for the cached TimeToShowLastRun wait and then hidden again.
    /// </summary>
    IEnumerator ShowLastRunText()
    {
        LastCycleText.gameObject.SetActive(true);


        yield return lastRunTimeWaiter;

        LastCycleText.gameObject.SetActive(false);


    }

    public void StartSplitTimerText(int sector, int score, bool newPB)
    {
        endScreenString = string.Empty;
        // For sector 3 and score 1500 this gives "Split 3: 001500".
        endScreenString += "Split " + sector.ToString("D1") + ": " + ScoreToString(score) + "\n";

        if(newPB)
        {
            endScreenString += "NEW PERSONAL BEST";
        }

        SplitTimerText.text = endScreenString;

        StartCoroutine(ShowSplitTimerText());
    }

    IEnumerator ShowSplitTimerText()
    {
        SplitTimerText.gameObject.SetActive(true);


        yield return splitTimeWaiter;

        SplitTimerText.gameObject.SetActive(false);
    }

    void UpdateTimerText()
    {
        TimerText.text = GTM.GetTimeLeftAsStringInHours();
    }

    /// <summary>
    /// Returns false and drops the message if a banner is already animating or showing. Otherwise
    /// the banner scales in over TextTweenTime, holds for displayTime and scales back to zero,
    /// which frees the banner for the next call.
    /// </summary>
    public bool DisplayMessage(string message, float displayTime)
    {
        //check to see if message is being displayed already
        if (MessageText.transform.localScale.x == 0)
        {

            MessageText.text = message;

            Sequence m_Sequence = DOTween.Sequence();

            m_Sequence.Append(MessageText.transform.DOScaleX(1, TextTweenTime).SetEase(Ease.OutExpo));
            m_Sequence.AppendInterval(displayTime);
            m_Sequence.Append(MessageText.transform.DOScaleX(0, TextTweenTime).SetEase(Ease.InExpo));
            return true;
        }

        return false;
    }
}
