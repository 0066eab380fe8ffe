/*
 * Game runs one play session of the "Main" scene. Awake takes the game type that GameDecider
 * staged before the load, builds the level (a fixed stage, a seeded random extra stage or the
 * daily challenge), tilts gravity and the camera, and subscribes to the player's clear, fail, goal
 * and star events, which lead to the result screens. Every way out (retry, next level, home, skip,
 * challenge retry) sets GameDecider.NextGame and reloads the scene. Only static fields and saved
 * stores carry state into the next load. Interstitial and rewarded ads sit in front of these
 * reloads, and a failed interstitial still goes on to the reload.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.StageSystem;
using HyperCasual.User;
using HyperCasual.Vibration;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game : MonoBehaviour {
    [SerializeField]
    private Player player;

    #region Canvases
    [SerializeField]
    private CanvasGroup titleCanvas;
    [SerializeField]
    private CanvasGroup gameCanvas;
    [SerializeField]
    private CanvasGroup notInGameCanvas;
    [SerializeField]
    private CanvasGroup gameOverCanvas;
    [SerializeField]
    private CanvasGroup gameClearCanvas;
    [SerializeField]
    private CanvasGroup sceneLoadCanvas;
    #endregion

    [SerializeField]
    private PlayerTracer playerTracer;
    [SerializeField]
    private ObstacleMaker obstacleMaker;
    [SerializeField]
    private Text currentLevelText;
    [SerializeField]
    private Image currentLevelGauge;
    [SerializeField]
    private Button dailyChallengeButton;
    [SerializeField]
    private Image newChallengeNoticeImage;
    [SerializeField]
    private Text fromLevelText;
    [SerializeField]
    private Text toLevelText;
    [SerializeField]
    private Text skinCountText;
    [SerializeField]
    private Text tipsText;
    [SerializeField]
    private Button nextLevelButton;
    [SerializeField]
    private Button retryButton;
    [SerializeField]
    private Button skipLevelButton;
    [SerializeField]
    private TapToStart tapToStart;
    [SerializeField]
    private GameObject tapDetecter;
    [SerializeField]
    private GameResult gameResult;
    [SerializeField]
    private Text clearLevelText;

    /// <summary>
    /// Static, so it survives scene reloads. Zero means no level chosen yet, and SetCurrentLevel
    /// then derives the level from saved progress. GoToNextLevel and SkipLevel raise it before
    /// reloading so the next load keeps it.
    /// </summary>
    public static int CurrentLevel = 0;

    /// <summary>
    /// Cleared here right after the login-day skin popup is shown, so that popup appears once each
    /// time the flag is set.
    /// </summary>
    public static bool IsNewLogin;
    /// <summary>
    /// Snapshot of unlocked skin indexes taken in Awake; CheckUnlock compares against it to find
    /// skins unlocked during this session.
    /// </summary>
    static List<int> prevUnlocked;

    ChallengeData challengeData;

    /// <summary>
    /// Failures in a row, kept across reloads. It is reset on a clear, on a skip and on going home.
    /// GameOver reads it before incrementing, so the skip button can appear from the second failure
    /// in a row.
    /// </summary>
    static int ContinuousFailed;

    [SerializeField]
    private Player playerPrefab;
    /// <summary>
    /// UpdateSkin indexes Skins and SkinTrailGradients with the same index, so the two arrays must
    /// line up. GoalStop and OnDailyUnlock also index Skins directly.
    /// </summary>
    public Sprite[] Skins;
    public Gradient[] SkinTrailGradients;

    /// <summary>
    /// Set just before a reload or a skip video. It is never cleared here, because the reload
    /// replaces this object.
    /// </summary>
    public bool IsSceneLoading { get; private set; }

    GameType CurrentGame { get {
            return GameDecider.CurrentGame;
        }
    }

    // Use this for initialization
    private void Awake() {
        Input.multiTouchEnabled = false;

        Application.targetFrameRate = 60;
        // Gravity is a global that outlives scene loads and SetCurrentLevel rotates the current
        // value, so it is reset here first; otherwise each reload would stack another rotation.
        Physics2D.gravity = new Vector2(0f, -9.81f);
        Time.timeScale = 1f;
        SingletonMonoBehaviour<MainThreadActionContainer>.CreateInstance();

        // Pull the game Type and then reset it to normal(title screen)
        GameDecider.Drain();

        Crown.Init();
        Trophies.Init();

        // The skin is applied before any canvas or level setup, so the player shows the selected
        // skin from the first frame.
        UpdateSkin(Skin.CurrentSkinIndex);
        player.OnGameClear += GameClear;
        player.OnGameOver += GameOver;
        player.OnGoalStop += GoalStop;
        player.OnCatchStar += CatchStar;

        // Start on the title layout. GamePreparation later swaps in the game canvas, and GameStart
        // hides the not-in-game canvas.
        titleCanvas.Show();
        notInGameCanvas.Show();
        gameCanvas.Hide();
        gameOverCanvas.Hide();
        gameClearCanvas.Hide();
        sceneLoadCanvas.Hide();
        tapDetecter.SetActive(false);

        // Taken before any clear can happen, so CheckUnlock only reports skins unlocked after this
        // load.
        prevUnlocked = GetUnlockedIndexes();

        // challengeData must be assigned before SetCurrentLevel, which reads challengeData.StageId
        // in challenge mode. IsPlayed is set on entry, so the new-challenge notice stays off
        // afterwards.
        if(CurrentGame == GameType.Challenge) {
            challengeData = DailyChallenge.TodayChallenge;
            challengeData.Refresh();
            challengeData.IsPlayed = true;
            fromLevelText.text = string.Empty;
            toLevelText.text = string.Empty;
            SetCurrentLevel();
            GamePreparation();
            // The star is placed after SetCurrentLevel has generated the obstacles for the
            // challenge stage.
            obstacleMaker.CreateStar(challengeData);
        } else {
            SetCurrentLevel();

            // Only Normal prepares play right away. Any other non-challenge type, such as Home
            // after _GotoHome, stays on the title screen until GamePreparation is called.
            if(CurrentGame == GameType.Normal) {
                GamePreparation();
            }

            if(IsNewLogin && Skin.IsUnlockDay(UserDataManager.Instance.GetTotalLoginDays())) {
                var index = Skin.GetUnlockSkinIndex(UserDataManager.Instance.GetTotalLoginDays());
                Singletons.Instance.ShowUnlockSkin(Skins[index], Skin.GetUnlockConditionMessage(index));
                IsNewLogin = false;
            }
            // Shows unlocked skins over the total, for example "3/{TotalCount}" when three indexes
            // pass Skin.IsUnlocked.
            skinCountText.text = string.Format("{0}/{1}", GetUnlockedIndexes().Count, Skin.TotalCount);
        }
    }

    public void UpdateSkin(int index) {
        player.SetSkin(Skins[index]);
        player.SetTrail(SkinTrailGradients[index]);
    }

    /// <summary>
    /// The highest cleared level in Extra Stage.
    /// </summary>
    /// <value>The max cleared level.</value>
    public static int MaxExtraClearedLevel {
        // Saved in PlayerPrefs and counted relative to the extra stages: 1 means the first extra
        // stage after all normal stages.
        get {
            return PlayerPrefs.GetInt("ExtraClearedLevel", 0);
        }
        set {
            PlayerPrefs.SetInt("ExtraClearedLevel", value);
        }
    }

    /// <summary>
    /// Picks the next level to play. With 100 normal stages all cleared and MaxExtraClearedLevel 2,
    /// CurrentLevel becomes 103 (Extra 3). Otherwise it is MaxClearStageID + 1.
    /// </summary>
    void SetMaxClearedLevel() {
        if(Stages.IsAllCleared) {
            CurrentLevel = MaxExtraClearedLevel + Stages.Data.Length + 1;
        } else {
            CurrentLevel = StageScoreManager.Default.MaxClearStageID + 1;
        }
    }

    void SetCurrentLevel() {
        var normalStageCount = Stages.Data.Length;
        if(CurrentGame == GameType.Challenge) {
            CurrentLevel = this.challengeData.StageId;
        } else {
            // Recomputed only when zero, so a level already raised by GoToNextLevel or SkipLevel
            // survives the reload.
            if(CurrentLevel == 0) {
                SetMaxClearedLevel();
            }
        }

        // Seeding with the level number makes CreateRandomStage, and any later UnityEngine.Random
        // call this frame, give the same layout every time that level is played.
        UnityEngine.Random.InitState(CurrentLevel);
        StageData stage;
        if(Stages.IsExtraStage(CurrentLevel)) {
            stage = CreateRandomStage(CurrentLevel);
        } else {
            // Levels are 1-based and Stages.Data is 0-based.
            stage = Stages.Data[CurrentLevel - 1];
        }

        // Gravity and the camera turn by the same angle, so the stage looks upright on screen
        // while gravity pulls at the stage's tilt. This depends on Awake having reset gravity
        // first.
        var rot = Quaternion.Euler(0f, 0f, stage.RotationZ);
        Physics2D.gravity = rot * Physics2D.gravity;
        Camera.main.transform.rotation = rot;

        // Obstacles are laid out relative to the player's start position.
        obstacleMaker.GenerateObstacles(stage, player.transform.position);

        if(CurrentGame == GameType.Challenge) {
            tapToStart.SetChallenge(challengeData);
        } else {
            if(Stages.IsExtraStage(CurrentLevel)) {
                // Extra stages are numbered after the normal stages: with 100 normal stages, level
                // 103 shows "Extra 3".
                currentLevelText.text = string.Format("Extra {0}", CurrentLevel - normalStageCount);
            } else {
                currentLevelText.text = CurrentLevel.ToString();
            }
            // The cast avoids integer division: 25 cleared out of 100 gives a fill of 0.25.
            currentLevelGauge.fillAmount = (float)StageScoreManager.Default.MaxClearStageID / normalStageCount;
            fromLevelText.text = CurrentLevel.ToString();
            toLevelText.text = (CurrentLevel + 1).ToString();
            if(stage.LocalizeTipsId > 0) {
                tipsText.text = L.Loc(stage.LocalizeTipsId);
            } else {
                tipsText.text = string.Empty;
            }

            dailyChallengeButton.gameObject.SetActive(false);
            // The daily challenge button appears only once at least three stages are cleared. Its
            // notice image stays on while today's challenge is unplayed.
            if(StageScoreManager.Default.MaxClearStageID >= 3) {
                dailyChallengeButton.gameObject.SetActive(true);
                newChallengeNoticeImage.enabled = !DailyChallenge.TodayChallenge.IsPlayed;
            }
            tapToStart.SetLevel(CurrentLevel);
        }
    }

    StageData CreateRandomStage(int currentLevel) {
        // Random.Range with ints excludes the upper bound, so distance is an even value from 16 to
        // 26. The float ranges include both ends.
        var distance = UnityEngine.Random.Range(8, 14) * 2;
        var offset = UnityEngine.Random.Range(-1.3f, 1.5f);
        var wallGap = UnityEngine.Random.Range(0f, 0.5f);
        var angle = UnityEngine.Random.Range(0f, 1.5f);
        var gravityX = UnityEngine.Random.Range(-1.5f, 1.5f);
        if(currentLevel == 152) {
            wallGap = 0.1f;
        }
        return new StageData(currentLevel, distance, offset, wallGap, angle, 0f, gravityX, -1, 10f);
    }

    /// <summary>
    /// The tutorial counts as done once stage 1 has been cleared.
    /// </summary>
    bool IsTutorialCompleted { get {
            return StageScoreManager.Default.MaxClearStageID >= 1;
        }
    }

    /// <summary>
    /// The tutorial path adds a Tutorial component and does not start play. Challenge mode also
    /// waits, for a tap through the enabled tap detector. Only Normal calls GameStart directly.
    /// </summary>
    public void GamePreparation() {
        titleCanvas.Hide();
        gameCanvas.Show();
        tapDetecter.SetActive(true);
        Singletons.Instance.HideUnlockSkin();
        if(CurrentLevel == 1 && !IsTutorialCompleted) {
            var tuto = gameObject.AddComponent<Tutorial>();
            tuto.Init(player);
            if(!TutorialBoard.IsTutorialShown) {
                Singletons.Instance.ShowTutorialBoard();
            }
        } else if(CurrentGame == GameType.Normal) {
            GameStart();
        }
    }

    public void GameStart() {
        // Time.frameCount counts from application start, not from the scene load, so only calls in
        // the first 14 frames of the app are ignored.
        if(Time.frameCount < 15) {
            return;
        }
        player.GameStart();
        playerTracer.GameStart();
        notInGameCanvas.Hide();
        tapDetecter.SetActive(false);
        Singletons.Instance.HideUnlockSkin();
        if(CurrentGame == GameType.Challenge) {
            HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(new HyperCasual.Analytics.EventKey<int>("ChallengeStart", "ChallengeID"), challengeData.Id);
            ExcellentResult.Instance.NoExcellent();
        } else {
            ExcellentResult.Instance.Init(CurrentLevel);
            // Extra stages are left out of StageScoreManager; they are tracked through
            // MaxExtraClearedLevel instead.
            if(!Stages.IsExtraStage(CurrentLevel)) {
                StageScoreManager.Default.StartStage(CurrentLevel);
            }
        }
    }

    /// <summary>
    /// Interstitials are skipped only when the remove-ads product is owned.
    /// </summary>
    bool ShouldShowInterstitial { get {
            if(Singletons.Instance.HasRemoveAdsProduct) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The load overlay is shown first and the ad or reload starts a frame later, which gives the
    /// overlay a frame to be drawn. Both the success and failure callbacks restart the challenge,
    /// so a failed ad never blocks it.
    /// </summary>
    public void RetryChallenge() {
        sceneLoadCanvas.Show();
        LerpUtil.Delay1FrameStart(this, () => {
            if(ShouldShowInterstitial) {
                AdManager.Instance.ShowInterstitial(OnStartChallenge,
                    e => {
                        // When View fail, next scene
                        OnStartChallenge();
                    }
                );
            } else {
                OnStartChallenge();
            }
        });
    }

    /// <summary>
    /// Reloading destroys this Game, so only static fields, GameDecider and saved data carry over.
    /// </summary>
    void ReloadScene() {
        IsSceneLoading = true;
        SceneManager.LoadScene("Main");
    }

    void OnStartChallenge() {
        GameDecider.NextGame = GameType.Challenge;
        ReloadScene();
    }

    void CatchStar() {
        challengeData.IsStarOK = true;
    }

    /// <summary>
    /// Goal.Failed runs for both modes before the challenge branch returns early.
    /// </summary>
    void GameOver() {
        Singletons.Instance.Goal.Failed();
        if(CurrentGame == GameType.Challenge) {
            ChallengeGameOver();
            return;
        }

        playerTracer.GameOver();
        notInGameCanvas.Show();
        gameOverCanvas.Show();
        SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.ImpactHeavy);

        // Hidden by default; it is shown again only if all three conditions below hold.
        skipLevelButton.gameObject.SetActive(false);
        if(Stages.IsExtraStage(CurrentLevel)) {
            var level = CurrentLevel - Stages.Data.Length;
            HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(new HyperCasual.Analytics.EventKey<int>("ExtraStageFailed", "ExtraStageId"), level);
        } else {
            StageScoreManager.Default.Fail(CurrentLevel);
        }

        CheckUnlock();

        // Read before the increment. On the first failure ContinuousFailed is 0, so there is no
        // button and it becomes 1; on a second failure in a row the button appears if a reward
        // video is loaded and the level is still uncleared.
        if(AdManager.Instance.IsRewardBasedVideoLoaded() // reward ad loaded
            && StageScoreManager.Default.MaxClearStageID < CurrentLevel // haven't cleared this level
            && ContinuousFailed >= 1) { // aleady failed level
            skipLevelButton.gameObject.SetActive(true);
        }
        ContinuousFailed++;
    }

    void ChallengeGameClear() {
        playerTracer.GameOver();
        // The seconds goal needs a time strictly under the target. The smooth goal accepts a count
        // equal to the target.
        if(player.ClearSeconds < challengeData.ClearSecond) {
            challengeData.IsSecondOK = true;
        }
        if(player.MaxSmoothCount >= challengeData.SmoothCount) {
            challengeData.IsSmoothOK = true;
        }
        notInGameCanvas.Show();
        gameCanvas.Hide();
        // The result panel gets OnDailyUnlock and RetryChallenge as its callbacks, along with the
        // clear time.
        Singletons.Instance.ShowChallengeResult(true, challengeData, OnDailyUnlock, RetryChallenge, player.ClearSeconds);
        HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(
            new HyperCasual.Analytics.EventKey<int, bool, bool, bool>("ChallengePlayed", "ChallengeId", "Seconds", "Star", "Smooth"),
            challengeData.Id, challengeData.IsSecondOK, challengeData.IsStarOK, challengeData.IsSmoothOK
        );
    }

    /// <summary>
    /// On failure the seconds goal cannot be met, so the time passed is 0. The smooth goal is still
    /// judged, and a star caught before failing stays counted.
    /// </summary>
    void ChallengeGameOver() {
        playerTracer.GameOver();
        notInGameCanvas.Show();
        gameCanvas.Hide();
        if(player.MaxSmoothCount >= challengeData.SmoothCount) {
            challengeData.IsSmoothOK = true;
        }
        Singletons.Instance.ShowChallengeResult(false, challengeData, OnDailyUnlock, RetryChallenge, 0f);
        HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(
            new HyperCasual.Analytics.EventKey<int, bool, bool, bool>("ChallengePlayed", "ChallengeId", "Seconds", "Star", "Smooth"),
            challengeData.Id, challengeData.IsSecondOK, challengeData.IsStarOK, challengeData.IsSmoothOK
        );
        SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.ImpactHeavy);
    }

    void OnDailyUnlock() {
        Singletons.Instance.ShowUnlockSkin(Skins[12], Skin.GetUnlockConditionMessage(12));
    }

    /// <summary>
    /// The count check comes first, so if one skin became locked and another unlocked the counts
    /// match and nothing is shown. When several are new, only the first is shown.
    /// </summary>
    internal void CheckUnlock() {
        var unlocked = GetUnlockedIndexes();
        if(unlocked.Count > prevUnlocked.Count) {
            var diff = unlocked.Except(prevUnlocked);
            if(diff.Any()) {
                var firstDiff = diff.First();
                Singletons.Instance.ShowUnlockSkin(Skins[firstDiff], Skin.GetUnlockConditionMessage(firstDiff));
            }
        }
    }

    /// <summary>
    /// Indexes are added in ascending order, so CheckUnlock's First picks the lowest newly unlocked
    /// index.
    /// </summary>
    List<int> GetUnlockedIndexes() {
        List<int> unlockedList = new List<int>();
        for(int i = 0; i < Skins.Length; i++) {
            if(Skin.IsUnlocked(i)) {
                unlockedList.Add(i);
            }
        }
        return unlockedList;
    }

    protected void GameClear() {
        // Gravity is set back to plain downward before the goal sequence, while AdjustCamera turns
        // the camera back to upright.
        Physics2D.gravity = new Vector2(0f, -9.81f);
        StartCoroutine(AdjustCamera());
        playerTracer.GameClear();
        obstacleMaker.GameClear();
        gameCanvas.Hide();
        notInGameCanvas.Show();
        SoundManager.Instance.GameClear.Play();

        // The shared clear steps above also run for challenges before this branch returns.
        if(CurrentGame == GameType.Challenge) {
            ChallengeGameClear();
            return;
        }

        if(Stages.IsExtraStage(CurrentLevel)) {
            clearLevelText.text = string.Format("Extra {0}\nCLEARED!", CurrentLevel - Stages.Data.Length);
            var level = CurrentLevel - Stages.Data.Length;
            // Max keeps a replay of a lower extra stage from lowering the saved record.
            MaxExtraClearedLevel = Mathf.Max(level, MaxExtraClearedLevel);
            HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(new HyperCasual.Analytics.EventKey<int>("ExtraStageClear", "ExtraStageId"), level);
            gameResult.HideClearTime();
        } else {
            // The crown state is passed to Success as 1 or 0.
            var crown = Crown.IsCrowned(CurrentLevel) ? 1 : 0;
            clearLevelText.text = string.Format("Level {0}\nCLEARED!", CurrentLevel);
            StageScoreManager.Default.Success(CurrentLevel, crown, 0);
            gameResult.ShowClearTime(CurrentLevel, player.ClearSeconds, Stages.Data[CurrentLevel - 1].TrophySeconds);
        }
        gameClearCanvas.Show();
        CheckUnlock();
        ContinuousFailed = 0;
    }

    /// <summary>
    /// If the camera is already within 0.01 degrees of upright, it ends at once. Otherwise it
    /// blends from the stage tilt to identity over a Lerp with duration argument 1.
    /// </summary>
    IEnumerator AdjustCamera() {
        Quaternion fromRot = Camera.main.transform.rotation;
        Quaternion toRot = Quaternion.identity;
        var cam = Camera.main.transform;
        if(Mathf.Abs(fromRot.eulerAngles.z - toRot.eulerAngles.z) < 0.01f) {
            yield break;
        }
        yield return LerpUtil.Lerp(1f, t => {
            cam.rotation = Quaternion.Lerp(fromRot, toRot, t);
        });
    }

    /// <summary>
    /// Spawns six copies that alternate sides, using integer division i / 2 for spacing. i=0 ends 2
    /// units left (starting 9 left), i=1 ends 2 right (starting 9 right, turned 180 degrees to face
    /// inward), i=2 3 left, i=3 3 right, i=4 4 left, i=5 4 right. Each slides 7 units, ends 6.56
    /// units below the player and wears Skins[i].
    /// </summary>
    void GoalStop() {
        // Create Players
        for(int i = 0; i < 6; i++) {
            Vector3 p = player.transform.position;
            var p2 = player.transform.position;
            var q = Quaternion.identity;
            if(i % 2 != 0) {
                p2.x += i / 2 * 1f + 2f;
                p.x = p2.x + 7f;
                q = Quaternion.Euler(0, 180f, 0);
            } else {
                p2.x -= i / 2 * 1f + 2f;
                p.x = p2.x - 7f;
            }
            p2.y -= 6.56f - 0f;
            p.y = p2.y;
            var pc = Instantiate(playerPrefab, p, q);
            pc.SetSkin(Skins[i]);
            StartCoroutine(MoveAndJump(pc, p2));
        }
        // The real player jumps after one second plus a frame, while the copies are still sliding
        // in.
        StartCoroutine(PlayerJump());
    }

    IEnumerator PlayerJump() {
        // Delay Start
        yield return new WaitForSeconds(1f);
        yield return null;

        // Player Jump
        yield return player.GoalJump();
    }

    IEnumerator MoveAndJump(Player pl, Vector3 to) {
        Vector3 from = pl.transform.position;

        yield return LerpUtil.Lerp(1f, t => {
            pl.transform.position = Vector3.Lerp(from, to, t);
        });

        yield return null;

        // Copies jump on even levels and play GoalFlag on odd levels.
        if(CurrentLevel % 2 == 0) {
            yield return pl.GoalJump();
        } else {
            yield return pl.GoalFlag();
        }
    }

    #region Common
    /// <summary>
    /// Reloads straight into Normal play of the same CurrentLevel.
    /// </summary>
    public void Retry() {
        DisasbleButtons();
        GameDecider.NextGame = GameType.Normal;
        ReloadScene();
    }

    public void RetryWithInterstitial30Per() {
        DisasbleButtons();

        sceneLoadCanvas.Show();
        LerpUtil.Delay1FrameStart(this, () => {
            // The interstitial is considered only from level 3 on, and only when
            // ShouldShowInterstitial allows it. Both ad outcomes continue to Retry.
            if(CurrentLevel >= 3 && ShouldShowInterstitial) {
                AdManager.Instance.ShowInterstitial(Retry,
                    e => {
                        // When View fail, next scene
                        Retry();
                    });
            } else {
                Retry();
            }
        });
    }

    /// <summary>
    /// The raised static level survives the reload because SetCurrentLevel only recomputes it when
    /// zero. The reload lands on the title screen, not in play.
    /// </summary>
    public void GoToNextLevel() {
        CurrentLevel++;
        GoToHome();
    }

    /// <summary>
    /// Locks the result buttons so a second tap cannot start another ad or reload.
    /// </summary>
    void DisasbleButtons() {
        skipLevelButton.interactable = false;
        retryButton.interactable = false;
        nextLevelButton.interactable = false;
    }

    /// <summary>
    /// Does nothing when no reward video is loaded. The crown is granted only in the success
    /// callback, and failure grants nothing.
    /// </summary>
    public void CollectCrown() {
        if(!AdManager.Instance.IsRewardBasedVideoLoaded()) {
            return;
        }
        Singletons.Instance.HideCollectCrownCanvas();
        AdManager.Instance.ShowRewardBasedVideo(r => {
            ExcellentResult.Instance.ForceGetCrown();
            HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(new HyperCasual.Analytics.EventKey("CollectCrown"));
        },
        e => {
        });
    }

    public void CollectTrophy() {
        if(!AdManager.Instance.IsRewardBasedVideoLoaded()) {
            return;
        }
        Singletons.Instance.HideCollectTrophyCanvas();
        AdManager.Instance.ShowRewardBasedVideo(r => {
            gameResult.ForceGetTrophy();
            HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(new HyperCasual.Analytics.EventKey("CollectTrophy"));
        },
            e => {
            });
    }

    public void SkipCollect() {
        Singletons.Instance.HideCollectCrownCanvas();
    }

    public void SkipCollectTrophy() {
        Singletons.Instance.HideCollectTrophyCanvas();
    }

    /// <summary>
    /// On reward, the saved progress (extra or normal) and CurrentLevel both advance by one, then
    /// the game goes home without an interstitial. On failure only the load overlay is hidden.
    /// </summary>
    public void SkipLevel() {
        if(!AdManager.Instance.IsRewardBasedVideoLoaded()) {
            return;
        }
        skipLevelButton.interactable = false;
        sceneLoadCanvas.Show();
        IsSceneLoading = true;
        LerpUtil.Delay1FrameStart(this, () => {
            AdManager.Instance.ShowRewardBasedVideo(s => {
                if(Stages.IsExtraStage(CurrentLevel)) {
                    MaxExtraClearedLevel++;
                } else {
                    StageScoreManager.Default.MaxClearStageID++;
                }
                CurrentLevel++;
                HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(new HyperCasual.Analytics.EventKey("SkipLevel"));
                _GotoHome();
            },
                e => {
                    // When View fail
                    sceneLoadCanvas.Hide();
                });
            // Reset once the video is requested, whatever its outcome.
            ContinuousFailed = 0;
        });
    }

    public void GoToHome() {
        DisasbleButtons();
        sceneLoadCanvas.Show();
        IsSceneLoading = true;
        LerpUtil.Delay1FrameStart(this, () => {
            // Interstitials on this path start at level 4, one level later than the retry path.
            if(CurrentLevel >= 4 && ShouldShowInterstitial) {
                AdManager.Instance.ShowInterstitial(_GotoHome,
                    e => {
                        // When View fail, next scene
                        _GotoHome();
                    });
            } else {
                _GotoHome();
            }
        });
    }

    void _GotoHome() {
        GameDecider.NextGame = GameType.Home;
        ContinuousFailed = 0;
        DisasbleButtons();
        // In challenge mode CurrentLevel holds the challenge's stage id, so it is recomputed from
        // saved progress before going home.
        if(CurrentGame == GameType.Challenge) {
            SetMaxClearedLevel();
        }
        ReloadScene();
    }
    #endregion
}
