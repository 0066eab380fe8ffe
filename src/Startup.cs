using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.Consent;
using HyperCasual.Store.Rate;
using HyperCasual.User;
using UnityEngine;

/// <summary>
/// The start: runs once before the first scene loads. Counts the login and sets the framework going.
/// </summary>
public static class Startup
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnLoad()
    {
        Game.IsNewLogin = UserDataManager.Instance.CountLogin();
        SingletonMonoBehaviour<ApplicationStatusDetector>.CreateInstance();
        ConsentManager.Instance.Init();
        SettingsObject<RateManager>.Instance.Init();
        var ads = SettingsObject<AdManager>.Instance;
        ads.Init();
        ads.InitMoPub();
        ads.InitAdUnits();
    }
}
