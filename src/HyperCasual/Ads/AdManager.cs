/*
 * Manages banner, interstitial and rewarded-video ads through the MoPub plugin, as a settings
 * asset that holds per-platform ad unit IDs and feature switches. Init installs the show
 * conditions: a default interstitial condition first, then one rebuilt from remote config.
 * InitMoPub starts the SDK with a single ad unit ID. InitAdUnits subscribes to the SDK events,
 * creates one container for each enabled format and starts loading. Each Show call runs the same
 * chain of gates (availability, consent, purchased product, condition, initialization) and either
 * reports an Error or hands off to the SDK. SDK events set the containers' IsLoaded and IsShown
 * flags directly, then queue analytics, stored callbacks and delayed reloads through
 * MainThreadActionContainer.
 */
using HyperCasual.User;
using System;
using System.Collections.Generic;
using UnityEngine;
using HyperCasual.Consent;
using HyperCasual.Conditions;
using HyperCasual.Analytics;
using HyperCasual.Store.Purchase;
using HyperCasual.RemoteConfig;

namespace HyperCasual.Ads
{
    /// <summary>
    /// Init is the IInitializable entry point. The fields marked NonSerialized hold runtime state
    /// that is rebuilt each session, while the SerializeField ones are the asset's saved
    /// configuration.
    /// </summary>
    public class AdManager : SettingsObject<AdManager>, IInitializable
    {
        /// <summary>
        /// Stays null until InitAdUnits runs with useBanner set. Members that touch it either check
        /// for null or run only after the gates in _ShowBanner.
        /// </summary>
        [NonSerialized]
        private BannerAdContainer banner;
        /// <summary>
        /// Key of the latest banner request. It becomes the label of the show and click analytics
        /// events.
        /// </summary>
        [NonSerialized]
        private string bannerKey;
        /// <summary>
        /// Set only while a banner load is pending. OnBannerLoaded or OnBannerFailed invokes the
        /// matching callback and then clears both.
        /// </summary>
        [NonSerialized]
        private Action onSuccessBanner;
        [NonSerialized]
        private Action<Error> onFailureBanner;
        /// <summary>
        /// Each Default…Key is used when a caller passes no key. Keys select a condition in
        /// conditionsToShow and label analytics events.
        /// </summary>
        private const string DefaultBannerAdKey = "default_banner";

        [NonSerialized]
        private InterstitialAdContainer interstitial;
        [NonSerialized]
        private string interstitialKey;
        /// <summary>
        /// Only the success callback of an interstitial is kept. It runs on dismissal, while
        /// failures are reported synchronously by _ShowInterstitial.
        /// </summary>
        [NonSerialized]
        private Action onSuccessInterstitial;
        /// <summary>
        /// Reset when an interstitial is shown and set on its first click, so at most one click
        /// event is sent per showing.
        /// </summary>
        [NonSerialized]
        private bool isInterstitialClicked;
        /// <summary>
        /// Total games read from UserDataManager at the last interstitial dismissal. For example, a
        /// dismissal at 12 games makes GetTotalGamesOnLastInterstitial return 12 until the next
        /// dismissal.
        /// </summary>
        [NonSerialized]
        private int totalGamesOnLastInterstitial;
        /// <summary>
        /// These two values are passed to DefaultConditionFactory for the initial interstitial
        /// condition. They are also the fallbacks when remote config lacks the matching keys.
        /// </summary>
        public const int DefaultInterstitialIntervalOfSeconds = 30;
        public const int DefaultInterstitialIntervalOfPlays = 9999;
        private const string DefaultInterstitialAdKey = "default_interstitial";

        [NonSerialized]
        private RewardedVideoAdContainer rewardBasedVideo;
        [NonSerialized]
        private string rewardKey;
        /// <summary>
        /// Both reward callbacks are stored only when a loaded video is shown.
        /// OnRewardedVideoClosed invokes one of them and then clears both.
        /// </summary>
        [NonSerialized]
        private Action<AdReward> onSuccessRewardBasedVideo;
        [NonSerialized]
        private Action<Error> onFailureRewardBasedVideo;
        /// <summary>
        /// Set by OnRewardedVideoReceivedReward and read when the video closes. A non-null value
        /// there means the reward was earned.
        /// </summary>
        [NonSerialized]
        private AdReward reward;
        [NonSerialized]
        private bool isRewardBasedVideoClicked;
        private const string DefaultRewardBasedVideoAdKey = "default_reward";

        /// <summary>
        /// Master switch. When false, every Show call fails with Error.NotAvailable before any
        /// other check.
        /// </summary>
        [SerializeField]
        private bool isAvailable = true;
        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
        }

        /// <summary>
        /// Check whether banner ad is shown.
        /// </summary>
        /// <value><c>true</c> if is banner shown; otherwise, <c>false</c>.</value>
        public bool IsBannerShown
        {
            get
            {
                // False before InitAdUnits has created the banner, or when banners are disabled.
                return banner != null && banner.IsShown;
            }
        }


        /// <summary>
        /// Configured IDs used in release builds, and in development builds set to SameAsRelease
        /// when they pass IsValid.
        /// </summary>
        [SerializeField]
        private MoPubIds adIdsForAndroid = new MoPubIds();
        [SerializeField]
        private MoPubIds adIdsForIos = new MoPubIds();
        [Serializable]
        private class MoPubIds
        {
            public string BannerId;
            public string InterstitialId;
            public string RewardedVideoId;

            /// <summary>
            /// Returns the first ID whose format is enabled and non-empty, in the order banner,
            /// interstitial, rewarded video. For example, with banners disabled and an interstitial
            /// ID set, the interstitial ID is returned. When none qualify it logs an error and
            /// returns null.
            /// </summary>
            public string GetAnyId(AdManager manager)
            {
                if (manager.useBanner && !string.IsNullOrEmpty(BannerId))
                {
                    return BannerId;
                }
                else if (manager.useInterstitial && !string.IsNullOrEmpty(InterstitialId))
                {
                    return InterstitialId;
                }
                else if (manager.useRewardBasedVideo && !string.IsNullOrEmpty(RewardedVideoId))
                {
                    return RewardedVideoId;
                }
                else
                {
                    Debug.LogError("You should remove AdManager's ScriptableObject if you don't show ads.");
                    return null;
                }
            }

            /// <summary>
            /// Replaces each of the three IDs with a copy stripped of leading and trailing
            /// whitespace.
            /// </summary>
            public void Trim()
            {
                BannerId = BannerId.Trim();
                InterstitialId = InterstitialId.Trim();
                RewardedVideoId = RewardedVideoId.Trim();
            }

            /// <summary>
            /// Disabled formats are ignored, and each enabled format needs a non-empty ID. For
            /// example, useBanner false with an empty BannerId and both other IDs set counts as
            /// valid.
            /// </summary>
            public bool IsValid(AdManager manager)
            {
                return ((!manager.useBanner || !string.IsNullOrEmpty(BannerId))
                    && (!manager.useInterstitial || !string.IsNullOrEmpty(InterstitialId))
                    && (!manager.useRewardBasedVideo || !string.IsNullOrEmpty(RewardedVideoId)));
            }
        }
        /// <summary>
        /// Delay before every reload request that follows an interstitial or rewarded-video
        /// failure, dismissal, close or expiry. The default is 0.1 seconds.
        /// </summary>
        [SerializeField]
        private UnityTimeSpan intervalToRerequest = UnityTimeSpan.CreateFromTotalSeconds(0.1f);
        /// <summary>
        /// When true, Init installs the built-in interstitial condition before the remote-config
        /// fetch replaces it.
        /// </summary>
        [SerializeField]
        private bool setsDefaultConditions = true;

        /// <summary>
        /// Debug messages are logged only when this flag is set and the build is a debug build or
        /// runs in the editor (see ShowLog).
        /// </summary>
        [Header("Debug")]
        [SerializeField]
        private bool showsDebugLog;
        /// <summary>
        /// Read only in debug builds. Its default is Demo, the enum's first value.
        /// </summary>
        [SerializeField]
        private AdMode modeInDevelopmentBuild;
        enum AdMode
        {
            Demo,
            SameAsRelease,
        }

        /// <summary>
        /// Fixed IDs used in development builds in Demo mode, or in SameAsRelease mode when the
        /// configured IDs fail IsValid.
        /// </summary>
        private readonly MoPubIds DemoAdIdsForAndroid = new MoPubIds
        {
            BannerId = "b195f8dd8ded45fe847ad89ed1d016da",
            InterstitialId = "24534e1901884e398f1253216226017e",
            RewardedVideoId = "920b6145fb1546cf8b5cf2ac34638bb7",
        };
        private readonly MoPubIds DemoAdIdsForIos = new MoPubIds
        {
            BannerId = "0ac59b0996d947309c33f59d6676399f",
            InterstitialId = "4f117153f5c24fa6a3a92b818a5eb630",
            RewardedVideoId = "8f000bd5e00246de9c789eed39ff6096",
        };
        /// <summary>
        /// Chosen by GetMoPubIds for any platform other than Android and iOS, which includes the
        /// editor players.
        /// </summary>
        private readonly MoPubIds UnexpectedAdIds = new MoPubIds
        {
            BannerId = "unexpected",
            InterstitialId = "unexpected",
            RewardedVideoId = "unexpected",
        };

        [SerializeField]
        [Header("Banner")]
        private bool useBanner = true;
        /// <summary>
        /// A non-empty product ID that PurchaseManager reports as owned makes every banner show
        /// fail with SkippedByProduct.
        /// </summary>
        [SerializeField]
        private string unityProductIdForStopLoadingBanner = string.Empty;
        /// <summary>
        /// When true, InitAdUnits requests the default banner at bannerPosition as soon as the
        /// units are set up.
        /// </summary>
        [SerializeField]
        private bool showsBannerOnOpen = true;
        [SerializeField]
        private MoPubBase.AdPosition bannerPosition = MoPubBase.AdPosition.BottomCenter;
        [Header("Interstitial")]
        [SerializeField]
        private bool useInterstitial = true;
        /// <summary>
        /// When non-empty and owned, the interstitial is neither loaded in InitAdUnits nor shown
        /// (SkippedByProduct). The same applies to the rewarded video with its own product ID.
        /// </summary>
        [SerializeField]
        private string unityProductIdForStopLoadingInterstitial = string.Empty;
        [Header("Reward Based Video")]
        [SerializeField]
        private bool useRewardBasedVideo = true;
        [SerializeField]
        private string unityProductIdForStopLoadingRewardBasedVideo = string.Empty;
        /// <summary>
        /// Maps an ad key to the Condition that must be met for that key to show. Keys without an
        /// entry are always allowed.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, Condition> conditionsToShow = new Dictionary<string, Condition>();
        /// <summary>
        /// DateTime.MinValue marks "never". Before the first dismissal,
        /// GetTimeSpanFromLastInterstitial returns a very large span rather than a short one.
        /// </summary>
        [NonSerialized]
        private DateTime datetimeOnLastInterstitial = DateTime.MinValue;
        [NonSerialized]
        private DateTime datetimeOnLastRewardSuccess = DateTime.MinValue;
        /// <summary>
        /// A missing entry returns true. Banner and rewarded-video keys therefore pass unless a
        /// caller has registered a condition for them.
        /// </summary>
        public bool ShouldShowAd(string key)
        {
            Condition condition;
            if (!conditionsToShow.TryGetValue(key, out condition))
            {
                return true;
            }
            return condition.IsMet();
        }

        public void SetConditionToShow(string key, Condition condition)
        {
            SetConditionToShow(key, condition, false);
        }


        /// <summary>
        /// A null condition or a null or empty key is silently ignored. Otherwise the indexer
        /// replaces any condition already stored under the key.
        /// </summary>
        private void SetConditionToShow(string key, Condition condition, bool isInternal)
        {
            if (condition == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            conditionsToShow[key] = condition;
        }

        /// <summary>
        /// Measured against the moment the last interstitial was dismissed, not when it was shown.
        /// </summary>
        public TimeSpan GetTimeSpanFromLastInterstitial()
        {
            return DateTime.Now - datetimeOnLastInterstitial;
        }

        public int GetTotalGamesOnLastInterstitial()
        {
            return totalGamesOnLastInterstitial;
        }

        /// <summary>
        /// Updated only when a rewarded video closes with a reward and a success callback was
        /// supplied.
        /// </summary>
        public TimeSpan GetTimeSpanFromLastRewardSuccess()
        {
            return DateTime.Now - datetimeOnLastRewardSuccess;
        }

        /// <summary>
        /// Guarded by IsInitialized, so the rest runs once. The built-in condition is set first so
        /// the default interstitial key is gated while the remote fetch is pending. The fetched
        /// condition later overwrites it under the same key.
        /// </summary>
        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;

            IsInitedAds = false;
            if (setsDefaultConditions)
            {
                SetDefaultConditions();
            }
            FetchShowConditions();
        }

        private void SetDefaultConditions()
        {
            SetConditionToShow
            (
                AdManager.DefaultInterstitialAdKey,
                DefaultConditionFactory.CreateDefaultConditionToShowInterstitalAds(AdManager.DefaultInterstitialIntervalOfPlays, AdManager.DefaultInterstitialIntervalOfSeconds),
                true
            );
        }

        /// <summary>
        /// The fetch-result flag is ignored, so the condition is rebuilt whether or not the fetch
        /// succeeded. GetInt falls back to the defaults for missing keys. For example, a remote
        /// value of 60 seconds and no plays key gives a condition built from 9999 plays and 60
        /// seconds.
        /// </summary>
        public void FetchShowConditions()
        {
            RemoteConfigManager.Instance.FetchAsyncAndActivateFetched((bool b) =>
            {
                var interval_of_plays = RemoteConfigManager.Instance.GetInt("interstitial_interval_of_plays", AdManager.DefaultInterstitialIntervalOfPlays);
                var interval_of_seconds = RemoteConfigManager.Instance.GetInt("interstitial_interval_of_seconds", AdManager.DefaultInterstitialIntervalOfSeconds);
                SetConditionToShow(AdManager.DefaultInterstitialAdKey, DefaultConditionFactory.CreateDefaultConditionToShowInterstitalAds(interval_of_plays, interval_of_seconds), true);
            });
        }

        /// <summary>
        /// False until InitAdUnits finishes creating the containers. Every Show call reports
        /// NotInitedYet while it is false.
        /// </summary>
        public bool IsInitedAds { get; private set; }

        /// <summary>
        /// Starts the SDK with a single ad unit ID chosen by GetAnyId from the platform's IDs. The
        /// per-format units are registered separately in InitAdUnits.
        /// </summary>
        public void InitMoPub()
        {
            NativeAdConfig.Set();

            var ids = GetMoPubIds();
            var sdkConfig = new MoPubBase.SdkConfiguration();
            sdkConfig.AdUnitId = ids.GetAnyId(this);
            MoPubAndroid.InitializeSdk(sdkConfig);
        }

        /// <summary>
        /// Both gates must pass: the showsDebugLog flag, and either a debug build or the editor.
        /// </summary>
        private void ShowLog(string message)
        {
            if (!showsDebugLog)
            {
                return;
            }
            if (!Debug.isDebugBuild && !Application.isEditor)
            {
                return;
            }

            Debug.Log(message);
        }

        [NonSerialized]
        private MoPubIds ids;
        /// <summary>
        /// The choice is cached in ids on the first call, so changing modeInDevelopmentBuild or the
        /// configured IDs afterwards has no effect. Release builds always take the configured
        /// platform IDs. Debug builds take the demo IDs in Demo mode, and in SameAsRelease mode
        /// they take the configured IDs only if those pass IsValid.
        /// </summary>
        private MoPubIds GetMoPubIds()
        {
            if (ids == null)
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        // for Android
                        {
                            if (!Debug.isDebugBuild)
                            {
                                ids = adIdsForAndroid;
                            }
                            else
                            {
                                switch (modeInDevelopmentBuild)
                                {
                                    case AdMode.Demo:
                                        ids = DemoAdIdsForAndroid;
                                        break;
                                    case AdMode.SameAsRelease:
                                        if (!adIdsForAndroid.IsValid(this))
                                        {
                                            Debug.LogWarning("You must set valid AdIdsForAndroid to show Test Ads.");
                                            ids = DemoAdIdsForAndroid;
                                        }
                                        else
                                        {
                                            ids = adIdsForAndroid;
                                        }
                                        break;
                                }
                            }
                        }
                        break;

                    case RuntimePlatform.IPhonePlayer:
                        // for iOS
                        {
                            if (!Debug.isDebugBuild)
                            {
                                ids = adIdsForIos;
                            }
                            else
                            {
                                switch (modeInDevelopmentBuild)
                                {
                                    case AdMode.Demo:
                                        ids = DemoAdIdsForIos;
                                        break;
                                    case AdMode.SameAsRelease:
                                        if (!adIdsForIos.IsValid(this))
                                        {
                                            Debug.LogWarning("You must set valid AdIdsForIos to show Test Ads.");
                                            ids = DemoAdIdsForIos;
                                        }
                                        else
                                        {
                                            ids = adIdsForIos;
                                        }
                                        break;
                                }
                            }
                        }
                        break;

                    default:
                        // Don't Use
                        {
                            ids = UnexpectedAdIds;
                        }
                        break;
                }
            }
            return ids;
        }

        /// <summary>
        /// Checks the configured IDs for the given platform regardless of build type or demo mode.
        /// Platforms other than Android and iOS return false.
        /// </summary>
        public bool HasEnabledAdIDs(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return adIdsForAndroid.IsValid(this);

                case RuntimePlatform.IPhonePlayer:
                    return adIdsForIos.IsValid(this);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Immutable label and amount from the SDK's reward event. It is handed to the
        /// rewarded-video success callback.
        /// </summary>
        public class AdReward
        {
            public AdReward(string label, float amount)
            {
                Label = label;
                Amount = amount;
            }

            public string Label { get; private set; }

            public float Amount { get; private set; }
        }

        /// <summary>
        /// Wraps one ad unit ID. Init registers the unit's plugin, Load requests an ad and Show
        /// displays it. IsShown and IsLoaded are public fields written both here and by AdManager's
        /// SDK event handlers.
        /// </summary>
        private abstract class AdContainer
        {
            public AdContainer(string id)
            {
                Id = id;
            }

            public string Id { get; private set; }

            public bool IsShown;

            public bool IsLoaded;

            public abstract void Init();

            public abstract void Load();

            public abstract void Show();
        }

        private class BannerAdContainer : AdContainer
        {
            public BannerAdContainer(string id) : base(id) { }


            /// <summary>
            /// Set by Load(position). _ShowBanner compares it with the requested position to decide
            /// whether the current banner can be reused.
            /// </summary>
            public MoPubBase.AdPosition Position { get; private set; }
            public override void Init()
            {
                MoPubAndroid.LoadBannerPluginsForAdUnits(new string[] { Id });
            }

            public void Load(MoPubBase.AdPosition position)
            {
                this.Position = position;
                Load();
            }

            /// <summary>
            /// Creating the banner clears IsLoaded. The flag becomes true only when OnBannerLoaded
            /// reports success.
            /// </summary>
            public override void Load()
            {
                MoPubAndroid.CreateBanner(Id, Position);
                IsLoaded = false;
            }

            /// <summary>
            /// The SDK is always asked to show the banner, but IsShown is set only if a load has
            /// completed.
            /// </summary>
            public override void Show()
            {
                MoPubAndroid.ShowBanner(Id, true);

                if (IsLoaded)
                {
                    IsShown = true;
                }
            }

            public void Hide()
            {
                MoPubAndroid.ShowBanner(Id, false);
                IsShown = false;
            }

            /// <summary>
            /// Acts only when a banner has loaded, so calling it before loading or after a failure
            /// changes nothing.
            /// </summary>
            public void Destroy()
            {
                if (IsLoaded)
                {
                    MoPubAndroid.DestroyBanner(Id);

                    IsLoaded = false;
                    IsShown = false;
                }
            }
        }


        /// <summary>
        /// The container only forwards requests. Its IsLoaded and IsShown flags are set by the
        /// interstitial event handlers.
        /// </summary>
        private class InterstitialAdContainer : AdContainer
        {
            public InterstitialAdContainer(string id) : base(id) { }

            public override void Init()
            {
                MoPubAndroid.LoadInterstitialPluginsForAdUnits(new string[] { Id });
            }

            public override void Load()
            {
                MoPubAndroid.RequestInterstitialAd(Id);
            }

            public override void Show()
            {
                MoPubAndroid.ShowInterstitialAd(Id);
            }
        }

        /// <summary>
        /// Like the interstitial container, its flags are managed by the rewarded-video event
        /// handlers.
        /// </summary>
        private class RewardedVideoAdContainer : AdContainer
        {
            public RewardedVideoAdContainer(string id) : base(id) { }

            public override void Init()
            {
                MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new string[] { Id });
            }

            public override void Load()
            {
                MoPubAndroid.RequestRewardedVideo(Id);
            }

            public override void Show()
            {
                MoPubAndroid.ShowRewardedVideo(Id);
            }
        }


        /// <summary>
        /// Runs only while IsInitedAds is false, so the SDK listeners are attached once per
        /// successful set-up. Listeners are added before any load so that no load callback is
        /// missed. MainThreadActionContainer is created before any handler can queue work on it.
        /// </summary>
        public void InitAdUnits()
        {
            if (IsInitedAds)
            {
                return;
            }
            AddAdsListeners();
            SingletonMonoBehaviour<MainThreadActionContainer>.CreateInstance();
            MoPubAndroid.EnableLocationSupport(true);
            var ids = GetMoPubIds();

            if (useBanner)
            {
                banner = new BannerAdContainer(ids.BannerId);
                banner.Init();
            }
            if (useInterstitial)
            {
                interstitial = new InterstitialAdContainer(ids.InterstitialId);
                interstitial.Init();
                // Loading is skipped when the stop-loading product is owned. In that case no
                // interstitial becomes available until Load is called again.
                if (string.IsNullOrEmpty(unityProductIdForStopLoadingInterstitial) 
                    || !PurchaseManager.Instance.HasProduct(unityProductIdForStopLoadingInterstitial))
                {
                    interstitial.Load();
                }
            }
            if (useRewardBasedVideo)
            {
                rewardBasedVideo = new RewardedVideoAdContainer(ids.RewardedVideoId);
                rewardBasedVideo.Init();
                if (string.IsNullOrEmpty(unityProductIdForStopLoadingRewardBasedVideo)
                    || !PurchaseManager.Instance.HasProduct(unityProductIdForStopLoadingRewardBasedVideo))
                {
                    rewardBasedVideo.Load();
                }
            }

            // Must be set before the banner request below, because _ShowBanner rejects calls with
            // NotInitedYet while it is false.
            IsInitedAds = true;

            if (useBanner)
            {
                if (showsBannerOnOpen)
                {
                    _ShowBanner(DefaultBannerAdKey, bannerPosition, null, null);
                }
                // After a rotation, a shown banner is requested again at bannerPosition. If it
                // already sits there, _ShowBanner only shows it again. If it was placed elsewhere
                // through ShowBanner(position), it is destroyed and recreated at bannerPosition.
                if (ApplicationStatusDetector.IsOrientationRotatable())
                {
                    SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnChangeOrientation.AddListener((_) =>
                    {
                        if (IsBannerShown)
                        {
                            _ShowBanner(DefaultBannerAdKey, bannerPosition, onSuccessBanner, onFailureBanner);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Each handler is added without a prior removal, so calling this twice would run every
        /// handler twice per event.
        /// </summary>
        private void AddAdsListeners()
        {
            MoPubManager.OnAdLoadedEvent += OnBannerLoaded;
            MoPubManager.OnAdFailedEvent += OnBannerFailed;
            MoPubManager.OnAdClickedEvent += OnBannerClicked;
            MoPubManager.OnAdExpandedEvent += OnBannerExpanded;
            MoPubManager.OnAdCollapsedEvent += OnBannerCollapsed;

            MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoaded;
            MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailed;
            MoPubManager.OnInterstitialShownEvent += OnInterstitialShown;
            MoPubManager.OnInterstitialClickedEvent += OnInterstitialClicked;
            MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissed;
            MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpired;

            MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoaded;
            MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailed;
            MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShown;
            MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClicked;
            MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlay;
            MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedReward;
            MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosed;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplication;
            MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpired;
        }

        #region Banner

        /// <summary>
        /// Uses the default key and the configured bannerPosition.
        /// </summary>
        public void ShowBanner(Action onSuccess = null, Action<Error> onFailure = null)
        {
            _ShowBanner(DefaultBannerAdKey, bannerPosition, onSuccess, onFailure);
        }

        public void ShowBanner(MoPubBase.AdPosition position, Action onSuccess = null, Action<Error> onFailure = null)
        {
            _ShowBanner(DefaultBannerAdKey, position, onSuccess, onFailure);
        }

        /// <summary>
        /// The checks run in _ShowInterstitial's order. A banner already loaded at this position is
        /// shown again; otherwise one is created there, and OnBannerLoaded or OnBannerFailed reports.
        /// </summary>
        private void _ShowBanner(string key, MoPubBase.AdPosition position, Action onSuccess, Action<Error> onFailure)
        {
            if (!isAvailable || !useBanner)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotAvailable);
                }
                return;
            }
            // After reporting the failure it starts ConsentManager's initialization. The show is
            // not retried by this class.
            if (!ConsentManager.Instance.IsDecided)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotDecidedConsent);
                }
                ConsentManager.Instance.Init();
                return;
            }

            if (!string.IsNullOrEmpty(unityProductIdForStopLoadingBanner) && PurchaseManager.Instance.HasProduct(unityProductIdForStopLoadingBanner))
            {
                if (onFailure != null)
                {
                    onFailure(Error.SkippedByProduct);
                }
                return;
            }

            if (!ShouldShowAd(key))
            {
                if (onFailure != null)
                {
                    onFailure(Error.SkippedByConditionToShow);
                }
                return;
            }

            // The initialization check comes last. For example, before InitAdUnits, an owned
            // stop-loading product yields SkippedByProduct rather than NotInitedYet.
            if (!IsInitedAds)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotInitedYet);
                }
                return;
            }

            // The key is recorded even when an earlier load is still pending, so the next
            // analytics event uses the newest key.
            bannerKey = key;
            // Reuse needs a completed load at the same position. Success is then reported at once,
            // without waiting for an SDK event.
            if (banner.IsLoaded && banner.Position == position)
            {
                banner.Show();
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                // These callbacks replace any pending ones, so an earlier caller's callbacks are
                // dropped. Destroy does nothing unless a banner has loaded, and Load then creates
                // the banner at the new position.
                onSuccessBanner = onSuccess;
                onFailureBanner = onFailure;
                banner.Destroy();
                banner.Load(position);
            }
        }

        public void HideBanner()
        {
            if (banner != null)
            {
                banner.Hide();
            }
        }

        public void DestroyBanner()
        {
            if (banner != null)
            {
                banner.Destroy();
            }
        }
        /// <summary>
        /// The flags are set before the queued action. The analytics event, the success callback
        /// and the clearing of both callbacks then run through the update queue, so a later banner
        /// event cannot call them again.
        /// </summary>
        private void OnBannerLoaded(string adUnitId, float height)
        {
            ShowLog("OnBannerLoaded: " + adUnitId + " height: " + height);

            banner.IsLoaded = true;
            banner.IsShown = true;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ShowBannerKey, bannerKey);

                if (onSuccessBanner != null)
                {
                    onSuccessBanner();
                }
                onSuccessBanner = null;
                onFailureBanner = null;
            });
        }

        /// <summary>
        /// The banner is not requested again. The pending failure callback receives FailedToLoad
        /// and both callbacks are cleared.
        /// </summary>
        private void OnBannerFailed(string adUnitId, string error)
        {
            ShowLog("OnBannerFailed: " + adUnitId + " error: " + error);

            banner.Destroy();

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                if (onFailureBanner != null)
                {
                    onFailureBanner(Error.FailedToLoad);
                }
                onSuccessBanner = null;
                onFailureBanner = null;
            });
        }

        /// <summary>
        /// Unlike the interstitial and rewarded-video handlers, every banner click sends an
        /// analytics event.
        /// </summary>
        private void OnBannerClicked(string adUnitId)
        {
            ShowLog("OnBannerClicked: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickBannerKey, bannerKey);
            });
        }

        /// <summary>
        /// Expand and collapse events are only logged and change no state.
        /// </summary>
        private void OnBannerExpanded(string adUnitId)
        {
            ShowLog("OnBannerExpanded: " + adUnitId);
        }

        private void OnBannerCollapsed(string adUnitId)
        {
            ShowLog("OnBannerCollapsed: " + adUnitId);
        }

        #endregion

        #region Interstitial

        /// <summary>
        /// False before InitAdUnits, when interstitials are disabled, or between dismissal, failure
        /// or expiry and the next successful load.
        /// </summary>
        public bool IsInterstitialLoaded()
        {
            return interstitial != null && interstitial.IsLoaded;
        }

        public void ShowInterstitial(Action onSuccess = null, Action<Error> onFailure = null)
        {
            _ShowInterstitial(DefaultInterstitialAdKey, onSuccess, onFailure);
        }

        private void _ShowInterstitial(string key, Action onSuccess, Action<Error> onFailure)
        {
            if (!isAvailable || !useInterstitial)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotAvailable);
                }
                return;
            }
            if (!ConsentManager.Instance.IsDecided)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotDecidedConsent);
                }
                ConsentManager.Instance.Init();
                return;
            }

            if (!string.IsNullOrEmpty(unityProductIdForStopLoadingInterstitial) && PurchaseManager.Instance.HasProduct(unityProductIdForStopLoadingInterstitial))
            {
                if (onFailure != null)
                {
                    onFailure(Error.SkippedByProduct);
                }
                return;
            }

            if (!ShouldShowAd(key))
            {
                if (onFailure != null)
                {
                    onFailure(Error.SkippedByConditionToShow);
                }
                return;
            }

            if (!IsInitedAds)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotInitedYet);
                }
                return;
            }

            // Only the key and the success callback are kept. The outcome arrives through
            // OnInterstitialDismissed.
            if (IsInterstitialLoaded())
            {
                interstitialKey = key;
                onSuccessInterstitial = onSuccess;
                interstitial.Show();
            }
            else
            {
                // No load is requested here. Reloads come only from the failure, dismissal and
                // expiry handlers or from InitAdUnits.
                if (onFailure != null)
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        onFailure(Error.NotInternetReachable);
                    }
                    else
                    {
                        onFailure(Error.NotLoadedYet);
                    }
                }
            }
        }


        /// <summary>
        /// The flag is set outside the update queue, so IsInterstitialLoaded reflects the load as
        /// soon as the event arrives.
        /// </summary>
        private void OnInterstitialLoaded(string adUnitId)
        {
            ShowLog("OnInterstitialLoaded: " + adUnitId);
            interstitial.IsLoaded = true;
        }

        /// <summary>
        /// The error is logged through the queue, and a new load is scheduled after
        /// intervalToRerequest. A failing unit is therefore retried indefinitely at that interval.
        /// </summary>
        private void OnInterstitialFailed(string adUnitId, string error)
        {
            ShowLog("OnInterstitialFailed: " + adUnitId + " error: " + error);
            interstitial.IsLoaded = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                Debug.LogWarning(error);
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(intervalToRerequest.ToTotalSeconds(), () =>
                {
                    interstitial.Load();
                });
            });
        }

        /// <summary>
        /// Clearing the click flag here lets one click event be sent for this showing.
        /// </summary>
        private void OnInterstitialShown(string adUnitId)
        {
            ShowLog("OnInterstitialShown: " + adUnitId);
            interstitial.IsShown = true;
            isInterstitialClicked = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartInterstitialAdKey, interstitialKey);
            });
        }

        /// <summary>
        /// The check and the set both run inside the queued action, so duplicate click events
        /// collapse into a single analytics event.
        /// </summary>
        private void OnInterstitialClicked(string adUnitId)
        {
            ShowLog("OnInterstitialClicked: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                if (isInterstitialClicked)
                {
                    return;
                }
                isInterstitialClicked = true;

                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickInterstitialAdKey, interstitialKey);
            });
        }

        /// <summary>
        /// The flags are cleared at once. The timestamp and game count are recorded before the
        /// success callback, so the callback sees a near-zero GetTimeSpanFromLastInterstitial and
        /// the current total. The next interstitial is then requested after intervalToRerequest.
        /// </summary>
        private void OnInterstitialDismissed(string adUnitId)
        {
            ShowLog("OnInterstitialDismissed: " + adUnitId);
            interstitial.IsShown = false;
            interstitial.IsLoaded = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                datetimeOnLastInterstitial = DateTime.Now;
                totalGamesOnLastInterstitial = UserDataManager.Instance.GetTotalGames();
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndInterstitialAdKey, interstitialKey);

                if (onSuccessInterstitial != null)
                {
                    onSuccessInterstitial();
                }
                onSuccessInterstitial = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(intervalToRerequest.ToTotalSeconds(), () =>
                {
                    interstitial.Load();
                });
            });
        }

        /// <summary>
        /// An expired interstitial is marked not loaded and requested again after
        /// intervalToRerequest, as after a failure.
        /// </summary>
        private void OnInterstitialExpired(string adUnitId)
        {
            ShowLog("OnInterstitialExpired: " + adUnitId);

            interstitial.IsLoaded = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(intervalToRerequest.ToTotalSeconds(), () =>
                {
                    interstitial.Load();
                });
            });
        }

        #endregion

        #region RewardBasedVideo

        /// <summary>
        /// Same rule as IsInterstitialLoaded, applied to the rewarded-video container.
        /// </summary>
        public bool IsRewardBasedVideoLoaded()
        {
            return rewardBasedVideo != null && rewardBasedVideo.IsLoaded;
        }

        public void ShowRewardBasedVideo(Action<AdReward> onSuccess = null, Action<Error> onFailure = null)
        {
            _ShowRewardBasedVideo(DefaultRewardBasedVideoAdKey, onSuccess, onFailure);
        }

        /// <summary>
        /// The gates run in the same order as in _ShowInterstitial. Unlike interstitials, both
        /// callbacks are stored here, because the result depends on whether a reward arrives before
        /// the video closes.
        /// </summary>
        private void _ShowRewardBasedVideo(string key, Action<AdReward> onSuccess, Action<Error> onFailure)
        {
            if (!isAvailable || !useRewardBasedVideo)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotAvailable);
                }
                return;
            }
            if (!ConsentManager.Instance.IsDecided)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotDecidedConsent);
                }
                ConsentManager.Instance.Init();
                return;
            }

            if (!string.IsNullOrEmpty(unityProductIdForStopLoadingRewardBasedVideo) && PurchaseManager.Instance.HasProduct(unityProductIdForStopLoadingRewardBasedVideo))
            {
                if (onFailure != null)
                {
                    onFailure(Error.SkippedByProduct);
                }
                return;
            }

            if (!ShouldShowAd(key))
            {
                if (onFailure != null)
                {
                    onFailure(Error.SkippedByConditionToShow);
                }
                return;
            }

            if (!IsInitedAds)
            {
                if (onFailure != null)
                {
                    onFailure(Error.NotInitedYet);
                }
                return;
            }

            if (IsRewardBasedVideoLoaded())
            {
                rewardKey = key;
                onSuccessRewardBasedVideo = onSuccess;
                onFailureRewardBasedVideo = onFailure;

                rewardBasedVideo.Show();
            }
            else
            {
                // No reload is requested here. The NotInternetReachable or NotLoadedYet failure is
                // reported synchronously.
                if (onFailure != null)
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        onFailure(Error.NotInternetReachable);
                    }
                    else
                    {
                        onFailure(Error.NotLoadedYet);
                    }
                }
            }
        }

        /// <summary>
        /// Set directly so that IsRewardBasedVideoLoaded is true as soon as the SDK reports the
        /// load.
        /// </summary>
        private void OnRewardedVideoLoaded(string adUnitId)
        {
            ShowLog("OnRewardedVideoLoaded: " + adUnitId);

            rewardBasedVideo.IsLoaded = true;
        }

        /// <summary>
        /// Mirrors OnInterstitialFailed: logs the error and retries after intervalToRerequest.
        /// </summary>
        private void OnRewardedVideoFailed(string adUnitId, string error)
        {
            ShowLog("OnRewardedVideoFailed: " + adUnitId + " error: " + error);

            rewardBasedVideo.IsLoaded = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                Debug.LogWarning(error);
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(intervalToRerequest.ToTotalSeconds(), () =>
                {
                    rewardBasedVideo.Load();
                });
            });
        }

        /// <summary>
        /// Clearing the click flag allows one click event for this showing.
        /// </summary>
        private void OnRewardedVideoShown(string adUnitId)
        {
            ShowLog("OnRewardedVideoShown: " + adUnitId);

            rewardBasedVideo.IsShown = true;
            isRewardBasedVideoClicked = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartRewardAdKey, rewardKey);
            });
        }

        /// <summary>
        /// The flag check runs in the queued action, so only the first click per showing reaches
        /// analytics.
        /// </summary>
        private void OnRewardedVideoClicked(string adUnitId)
        {
            ShowLog("OnRewardedVideoClicked: " + adUnitId);

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                if (isRewardBasedVideoClicked)
                {
                    return;
                }
                isRewardBasedVideoClicked = true;

                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickRewardAdKey, rewardKey);
            });
        }

        /// <summary>
        /// Only logs. No flag or stored callback changes here.
        /// </summary>
        private void OnRewardedVideoFailedToPlay(string adUnitId, string error)
        {
            ShowLog("OnRewardedVideoFailedToPlay: " + adUnitId + " error: " + error);
        }

        /// <summary>
        /// The reward is only stored. The success callback is not called until the video closes.
        /// </summary>
        private void OnRewardedVideoReceivedReward(string adUnitId, string label, float amount)
        {
            ShowLog("OnRewardedVideoReceivedReward: " + adUnitId + " currency:" + label + " amount:" + amount);

            reward = new AdReward(label, amount);
        }

        /// <summary>
        /// The close decides the outcome from reward. For example, a reward event with amount 5
        /// followed by a close passes that AdReward to onSuccess and logs isCompleted true. A close
        /// with no reward event reports SkippedByUser and logs false. Both callbacks are then
        /// cleared and a reload is scheduled.
        /// </summary>
        private void OnRewardedVideoClosed(string adUnitId)
        {
            ShowLog("OnRewardedVideoClosed: " + adUnitId);

            rewardBasedVideo.IsShown = false;
            rewardBasedVideo.IsLoaded = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                bool isCompleted = false;
                if (reward != null)
                {
                    isCompleted = true;
                    if (onSuccessRewardBasedVideo != null)
                    {
                        // The success timestamp is updated only when a success callback exists. A
                        // completed video with no callback leaves it unchanged.
                        datetimeOnLastRewardSuccess = DateTime.Now;
                        onSuccessRewardBasedVideo(reward);
                    }
                    // Clearing reward here keeps an earned reward from carrying over to the next
                    // video.
                    reward = null;
                }
                else
                {
                    if (onFailureRewardBasedVideo != null)
                    {
                        onFailureRewardBasedVideo(Error.SkippedByUser);
                    }
                }
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndRewardAdKey, rewardKey, isCompleted);

                onSuccessRewardBasedVideo = null;
                onFailureRewardBasedVideo = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(intervalToRerequest.ToTotalSeconds(), () =>
                {
                    rewardBasedVideo.Load();
                });
            });
        }

        /// <summary>
        /// Only logged. Leaving the application does not affect the reward outcome.
        /// </summary>
        private void OnRewardedVideoLeavingApplication(string adUnitId)
        {
            ShowLog("OnRewardedVideoLeavingApplication: " + adUnitId);
        }

        /// <summary>
        /// An expired video is marked not loaded and requested again after intervalToRerequest,
        /// like a failed or closed one.
        /// </summary>
        private void OnRewardedVideoExpired(string adUnitId)
        {
            ShowLog("OnRewardedVideoExpired: " + adUnitId);

            rewardBasedVideo.IsShown = false;
            rewardBasedVideo.IsLoaded = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate(() =>
            {
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(intervalToRerequest.ToTotalSeconds(), () =>
                {
                    rewardBasedVideo.Load();
                });
            });
        }

        #endregion

        /// <summary>
        /// The keyed variants pass the caller's key through. That key selects the condition in
        /// conditionsToShow and labels the analytics events instead of the default key.
        /// </summary>
        public void ShowBannerWithKey(string key, Action onSuccess, Action<Error> onFailure)
        {
            _ShowBanner(key, bannerPosition, onSuccess, onFailure);
        }

        public void ShowBannerWithKey(string key, MoPubBase.AdPosition position, Action onSuccess, Action<Error> onFailure)
        {
            _ShowBanner(key, position, onSuccess, onFailure);
        }

        public void ShowInterstitialWithKey(string key, Action onSuccess, Action<Error> onFailure)
        {
            _ShowInterstitial(key, onSuccess, onFailure);
        }

        public void ShowRewardBasedVideoWithKey(string key, Action<AdReward> onSuccess, Action<Error> onFailure)
        {
            _ShowRewardBasedVideo(key, onSuccess, onFailure);
        }

        /// <summary>
        /// Values are explicit, so each name keeps its number if members are reordered. The show
        /// methods report the gate failures, OnBannerFailed reports FailedToLoad and a close
        /// without a reward reports SkippedByUser.
        /// </summary>
        public enum Error
        {
            NotAvailable = 0,
            NotDecidedConsent = 1,
            NotInternetReachable = 2,
            NotInitedYet = 3,
            FailedToLoad = 4,
            NotLoadedYet = 5,
            SkippedByUser = 6,
            SkippedByProduct = 7,
            SkippedByConditionToShow = 8,
        }
        /// <summary>
        /// Explicit interface implementation that forwards to the IsInitialized value that Init
        /// checks and sets.
        /// </summary>
        bool IInitializable.IsInitialized => this.IsInitialized;
    }
}
