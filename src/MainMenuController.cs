/*
 * Runs the main menu screen: it fills in localized labels and best-score values, starts a
 * single-player round (after the tutorial popup on a first session), and, when play returns to the
 * menu, times the round and picks a follow-up popup and an interstitial ad. Screen switches arrive
 * through the Handle_OnScreenChange override of UIScreen. Popup closings and session-count changes
 * arrive through static events that are added in OnEnable and removed in OnDisable. The started
 * flag links StartGame to screen changes: it is set once a start begins and cleared whenever the
 * Main screen is shown again.
 */
using DG.Tweening;
using MimeMex;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : UIScreen
{
    public delegate void ConquerEvent();

    public delegate void MultiplayerToggleEvent(bool isOn);

    public static event ConquerEvent OnAreaConquered;

    public static event MultiplayerToggleEvent OnMultiplayerToggleChanged;

    public Text bestKillLabel;

    public Text bestKillText;

    [Header("Best")]
    public Text bestLabel;

    /// <summary>
    /// Reset to zero together with watchAdClickCount each time the session count changes.
    /// </summary>
    private int countDownForIncentivizedAd;

    private float gameLength;

    private float gameStart;

    public GridManager gridManager;

    public Text highscoreLabel;

    public Text highscoreText;

    public Text lastKillLabel;

    public Text lastKillText;

    [Header("Last")]
    public Text lastLabel;

    public Text lastRankLabel;

    public Text lastRankText;

    public Text lastScoreLabel;

    public Text lastScoreText;

    public Toggle multiplayerToggle;

    public InputField nameInput;

    public RectTransform newControllerAlert;

    public Text newControllerText;

    public Text onlineLabel;

    public Button playButton;

    public GameObject playPanel;

    [Space(10f)]
    public GameObject scoreTable;

    public Text singleLabel;

    [Space(20f)]
    public Text skinsText;

    /// <summary>
    /// Blocks repeated StartGame calls until Handle_OnScreenChange shows the Main screen again.
    /// </summary>
    private bool started;

    public Button watchAdButton;

    private int watchAdClickCount;

    public Text watchAdNotifier;

    public GameObject watchAdPanel;

    private bool CanShowIncentivizedAd()
    {
        return false;
    }

    /// <summary>
    /// Runs only once per subscription, because it removes itself before opening the game screen.
    /// </summary>
    private void ChangeControllerPopup_OnChangeControllerClosed()
    {
        ChangeControllerPopup.OnChangeControllerClosed -= ChangeControllerPopup_OnChangeControllerClosed;
        OpenGameScreen();
    }

    private bool CheckOnlineUnlocked()
    {
        return false;
    }

    private void CongratsPopup_OnCongratsPopupClosed()
    {
        
    }

    /// <summary>
    /// The pulse is stopped with DOKill and the scale set back to one before a new loop starts, so
    /// tweens never stack. The new loop scales from 1 to 1.1 over 0.5 s and restarts forever, since
    /// -1 loops means infinite.
    /// </summary>
    private void DisableWatchAdPanel()
    {
        watchAdPanel.SetActive(false);
        watchAdButton.transform.DOKill();
        watchAdButton.gameObject.SetActive(false);
        playPanel.SetActive(true);
        playButton.transform.DOKill();
        playButton.transform.localScale = Vector3.one;
        playButton.transform.DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }

    /// <summary>
    /// Mirrors DisableWatchAdPanel: the play panel is hidden and the watch-ad button gets the same
    /// endless 1 to 1.1 pulse.
    /// </summary>
    private void EnableWatchAdPanel()
    {
        
        playButton.transform.DOKill();
        playPanel.SetActive(false);
        watchAdButton.gameObject.SetActive(true);
        watchAdPanel.gameObject.SetActive(true);
        watchAdButton.transform.DOKill();
        watchAdButton.transform.localScale = Vector3.one;
        watchAdButton.transform.DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }

    protected override void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
    {
        // On entering Main, the start guard is cleared and the score table refreshed; on entering
        // Game, the start time is recorded for the later length measurement.
        if (current == UIScreenType.Main)
        {
            started = false;
            SetTable();
        }
        else if (current == UIScreenType.Game)
        {
             
            gameStart = Time.time;
        }
        // Only a Game-to-Main switch counts as a finished round. Example: gameStart 10.0 and
        // Time.time 73.4 give a gameLength of 63.4, stored as LastSurvive 64 by CeilToInt.
        if (previous == UIScreenType.Game && current == UIScreenType.Main)
        {
            gameLength = Time.time - gameStart;
            bool showRate = false;
            if (Values.instance.GameType == GameType.Single)
            {
                ScoreManager.instance.LastSurvive = Mathf.CeilToInt(gameLength);
                // The branches are tested in order, so a maximum score takes priority over
                // unlocking online play, and both take priority over a top-five rank.
                if (ScoreManager.instance.LastScore == ScoreManager.instance.MaximumScore)
                {
                    if (!ShowAreaConquered())
                    {
                        PopupController.instance.OpenScreenShotSharePopup(true);
                    }
                }
                else if (!Values.instance.OnlineEnabled && Values.instance.MinimumScoreForOnline < ScoreManager.instance.Highscore)
                {
                    CheckOnlineUnlocked();
                    showRate = true;
                }
                else if (ScoreManager.instance.LastRank <= 5)
                {
                    PopupController.instance.OpenScreenShotSharePopup(false);
                }
                else
                {
                    showRate = ShowRate();
                }
            }
            else
            {
                showRate = ShowRate();
            }
            // Copies the base size for the next round before the interstitial request.
            SetPlayButtons();
            Debug.Log("gameLength : " + gameLength);

            ShowAd();
        }
        // The base handler runs last, after this screen has reacted to the change.
        base.Handle_OnScreenChange(current, previous);
    }

    private void HandleMultiplayerToggle(bool isOn)
    {
        
    }

    /// <summary>
    /// The static events keep a reference to this instance, so the handlers must be removed
    /// whenever the screen is disabled.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        PopupController.OnPopupClosed -= PopupController_OnPopupClosed;
        UIScreenController.OnSessionCountChanged -= UIScreenController_OnSessionCountChanged;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        PopupController.OnPopupClosed += PopupController_OnPopupClosed;
        UIScreenController.OnSessionCountChanged += UIScreenController_OnSessionCountChanged;
    }

    /// <summary>
    /// Does nothing outside single-player mode. The grid is activated and reset only if it is
    /// inactive, but a player base is created on every call, using the saved name and
    /// playerBaseSize.
    /// </summary>
    private void OpenGameScreen()
    {
        if (Values.instance.GameType == GameType.Single)
        {
            if (!gridManager.gameObject.activeSelf)
            {
                Debug.Log("OpenGameScreen ResetGame called");
                gridManager.gameObject.SetActive(true);
                gridManager.ResetGame();
            }
            gridManager.CreatePlayerBase(Values.instance.PlayerName, Values.instance.playerBaseSize);
        }
    }

    private void TutorialPopup_OnTutorialClosed()
    {
        TutorialPopup.OnTutorialClosed -= TutorialPopup_OnTutorialClosed;
        OpenGameScreen();
    }

    /// <summary>
    /// After the screenshot share popup closes, the rate prompt is tried next.
    /// </summary>
    private void PopupController_OnPopupClosed(PopupType popupType)
    {
        if (popupType == PopupType.ShareScreenshot)
        {
            ShowRate();
        }
    }

    /// <summary>
    /// Stores the flag, then syncs the toggle state and its handler before letting the user
    /// interact with it.
    /// </summary>
    private void SetOnlineStatus(bool unlocked)
    {
        Debug.Log("recieved : " + unlocked);
        Values.instance.OnlineEnabled = unlocked;
        multiplayerToggle.isOn = unlocked;
        HandleMultiplayerToggle(unlocked);
        multiplayerToggle.interactable = true;
    }

    private void SetPlayButtons()
    {
        // OpenGameScreen reads playerBaseSize when it builds the player base.
        Values.instance.playerBaseSize = Values.instance.BaseSize;
    }

    private void SetTable()
    {
        if (Values.instance.GameType == GameType.Single)
        {
            // The table shows only once a highscore above zero exists; adding string.Empty turns
            // the numbers into text.
            scoreTable.SetActive(ScoreManager.instance.Highscore > 0);
            highscoreText.text = ScoreManager.instance.Highscore + string.Empty;
            bestKillText.text = ScoreManager.instance.BestKill + string.Empty;
        }
    }

    private void ShowAd()
    {

        if (AdManager.instance.ShowInterstitialAd())
        {
            // animSpeed is set to 1 only when ShowInterstitialAd returns true.
            animSpeed = 1;
        }
    }

    private bool ShowAreaConquered()
    {
        
        return true;
    }

    private bool ShowRate()
    {
        
        return false;
    }

    protected override void Start()
    {
        base.Start();
        SetPlayButtons();
        skinsText.text = LanguageHandler.language.menu.skins;
        nameInput.text = Values.instance.PlayerName;
        (nameInput.placeholder as Text).text = LanguageHandler.language.menu.nickPlaceholder;
        bestLabel.text = LanguageHandler.language.menu.best;
        highscoreLabel.text = LanguageHandler.language.menu.highscore;
        bestKillLabel.text = LanguageHandler.language.menu.bestKill;
    }

    public void StartGame()
    {
        Debug.Log("StartGame");
        if (!started)
        {
            // The name typed in the field is saved before any popup or round starts.
            Values.instance.PlayerName = nameInput.text;
            Debug.Log("SettingsScreen.instance.showChooseController : " + SettingsScreen.instance.showChooseController);
            Debug.Log("!PopupController.instance.ChangeControllerShowed : " + !PopupController.instance.ChangeControllerShowed);

            // On the first session, if the tutorial has not been shown, the handler is subscribed
            // before the popup opens, so closing the tutorial opens the game screen.
            if (UIScreenController.instance.SessionCount <= 1 && !PopupController.instance.TutorialShowed)
            {
                TutorialPopup.OnTutorialClosed += TutorialPopup_OnTutorialClosed;
                PopupController.instance.OpenPopup(PopupType.Tutorial);
            }
            else
            {
                OpenGameScreen();
            }
            started = true;
        }
    }

    private void UIScreenController_OnSessionCountChanged()
    {
        
        countDownForIncentivizedAd = 0;
        watchAdClickCount = 0;
    }
}
