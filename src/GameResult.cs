/*
 * Drives the level-clear panel. ShowClearTime prints the trophy target and the player's time,
 * colors the trophy icon, and awards the trophy when the target is beaten for the first time. Earn
 * saves the trophy through Trophies and plays a short grow-and-shrink animation. ForceGetTrophy
 * takes the same path, with sound and vibration, after a rewarded video. HideClearTime blanks the
 * time fields for extra stages.
 */
using HyperCasual;
using HyperCasual.Vibration;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameResult : MonoBehaviour {
    [SerializeField]
    private Image timeTrophyImage;
    [SerializeField]
    private Text trophyTimeText;
    [SerializeField]
    private Text playTimeText;
    [SerializeField]
    private Text nextLevelText;
    [SerializeField]
    private Text retryText;
    [SerializeField]
    private Image trophyImage;

    static readonly Color TrophiedColor = new Color32(43, 213, 142, 255);
    static readonly Color DisableIconColor = Color.gray;
    int level;

    void Awake() {
        nextLevelText.text = L.Loc(25);
        retryText.text = L.Loc(23);
    }

    internal void ShowClearTime(int currentLevel, float clearSeconds, float trophySeconds) {
        // Stored for Earn, so ForceGetTrophy awards the right level only after ShowClearTime has
        // run.
        level = currentLevel;
        // The target text is read from Stages.Data while the comparison below uses trophySeconds;
        // Game passes that same value. Format "00.00" turns 7.5 into "07.50".
        trophyTimeText.text = string.Format("{0:00.00}", Stages.Data[currentLevel - 1].TrophySeconds);
        playTimeText.text = string.Format("{0:00.00}", clearSeconds);
        // The icon turns green if the trophy is won now or was won earlier, but Earn runs only
        // when it was not held yet.
        if(clearSeconds < trophySeconds || Trophies.IsTrophied(currentLevel)) {
            trophyImage.color = TrophiedColor;
            if(!Trophies.IsTrophied(currentLevel)) {
                Earn();
            }
        } else {
            trophyImage.color = DisableIconColor;
        }
    }

    void Earn() {
        Trophies.EarnTrophy(level);
        StartCoroutine(ShowTrophy());
    }

    IEnumerator ShowTrophy() {
        var fromScale = trophyImage.transform.localScale;
        var toScale = fromScale;
        toScale *= 1.5f;
        // The first 0.15 step grows the icon to 1.5x and fades it from gray to green with
        // square-root easing. The second shrinks it back with t-squared easing.
        yield return LerpUtil.Lerp(0.15f, t => {
            trophyImage.transform.localScale = Vector3.Lerp(fromScale, toScale, t);
            trophyImage.color = Color.Lerp(DisableIconColor, TrophiedColor, Mathf.Sqrt(t));
        });
        yield return LerpUtil.Lerp(0.15f, t => {
            trophyImage.transform.localScale = Vector3.Lerp(toScale, fromScale, t * t);
        });
    }

    internal void ForceGetTrophy() {
        Earn();
        SoundManager.Instance.GetStar.Play();
        SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.ImpactLight);
    }

    internal void HideClearTime() {
        timeTrophyImage.enabled = false;
        trophyTimeText.text = string.Empty;
        playTimeText.text = string.Empty;
    }
}
