/*
 * Tracks whether the current level's crown has been won and shows feedback for it. Init loads the
 * saved crown state. ShowExcellent and ForceGetCrown record the crown and animate the text and
 * crown image. OnGoalStop shows at most one follow-up: a rate dialog, the collect-crown canvas, or
 * a delayed trophy canvas.
 */
using HyperCasual.Store.Rate;
using HyperCasual.Vibration;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExcellentResult : MonoBehaviour
{
    [SerializeField]
    Text text;
    [SerializeField]
    Image crownImage;
    public static ExcellentResult Instance { get; private set; }

    bool isExcellent;
    int currentLevel;
    /// <summary>
    /// Becomes true once the excellent zone is hidden, which stops the collect-crown canvas from
    /// being offered.
    /// </summary>
    bool notExistExcellent;
    /// <summary>
    /// Set only in Init, so a crown won during this run never leads to the trophy canvas.
    /// </summary>
    bool alreadyCrowned;
    Goal goal;
    ExcellentGoal excellentGoal;

    void Awake()
    {
        text.enabled = false;
        crownImage.color = Color.gray;
        Instance = this;
    }

    public void Init(int level)
    {
        currentLevel = level;
        isExcellent = alreadyCrowned = Crown.IsCrowned(level);

        if (isExcellent)
        {
            crownImage.color = Color.yellow;
        }
        goal = Singletons.Instance.Goal;
        excellentGoal = goal.GetComponentInChildren<ExcellentGoal>();

        if (isExcellent)
        {
            NoExcellent();
        }
    }

    public void NoExcellent()
    {
        // Searches the scene when nothing is cached yet or the cached child has been destroyed.
        if (!excellentGoal)
        {
            goal = FindObjectOfType<Goal>();
            excellentGoal = goal.GetComponentInChildren<ExcellentGoal>();
        }
        excellentGoal.gameObject.SetActive(false);
        notExistExcellent = true;
    }

    public void OnGoalStop()
    {
        if (Stages.IsExtraStage(currentLevel))
        {
            return;
        }

        var rate = HyperCasual.SettingsObject<RateManager>.Instance;
        // The rate dialog is tried from level 3 onward; if it appears, this stop shows no crown or
        // trophy canvas.
        if (currentLevel >= 3 && rate.IsInitialized && rate.IsValid())
        {
            var showed = rate.ShowRateDialog();
            if (showed)
            {
                return;
            }
        }

        if (ShouldShowCollectCrown)
        {
            Singletons.Instance.ShowCollectCrownCanvas();
        }
        else if (alreadyCrowned && !Trophies.IsTrophied(currentLevel))
        {
            LerpUtil.DelayStart(this, 0.2f, Singletons.Instance.ShowCollectTrophyCanvas);
        }
    }

    bool ShouldShowCollectCrown => !isExcellent && !notExistExcellent;

    public void ShowExcellent()
    {
        Singletons.Instance.HideCollectCrownCanvas();
        Crown.EarnCrown(currentLevel);
        isExcellent = true;

        AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.GetStar.Play();
        StartCoroutine(_Show());
    }

    /// <summary>
    /// Unlike ShowExcellent, it skips the rising text, plays only the crown pulse, vibrates, and
    /// hides the excellent zone so it cannot trigger again.
    /// </summary>
    public void ForceGetCrown()
    {
        Singletons.Instance.HideCollectCrownCanvas();
        Crown.EarnCrown(currentLevel);
        isExcellent = true;

        AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.GetStar.Play();
        VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactLight);
        StartCoroutine(ShowCrown());
        NoExcellent();
    }

    IEnumerator _Show()
    {
        var fromPos = transform.position;
        var toPos = fromPos;
        // The text rises 50 units over 0.5 s while fading in on a square-root curve, which makes
        // it mostly visible early. After the crown pulse, it fades out over 0.4 s on a t*t curve.
        toPos.y += 50f;
        var c = text.color;
        text.enabled = true;
        yield return LerpUtil.Lerp(0.5f, t =>
        {
            transform.position = Vector3.Lerp(fromPos, toPos, t);
            c.a = Mathf.Lerp(0f, 1f, Mathf.Sqrt(t));
            text.color = c;
        });
        yield return ShowCrown();
        yield return LerpUtil.Lerp(0.4f, t =>
        {
            c.a = Mathf.Lerp(1f, 0f, t * t);
            text.color = c;
        });
        text.enabled = false;
    }

    IEnumerator ShowCrown()
    {
        var fromScale = crownImage.transform.localScale;
        var toScale = fromScale;
        // The crown grows to 1.5x and changes from gray to yellow over 0.15 s, then shrinks back
        // over another 0.15 s and stays yellow.
        toScale *= 1.5f;
        var fromColor = Color.gray;
        var toColor = Color.yellow;
        yield return LerpUtil.Lerp(0.15f, t =>
        {
            crownImage.transform.localScale = Vector3.Lerp(fromScale, toScale, t);
            crownImage.color = Color.Lerp(fromColor, toColor, Mathf.Sqrt(t));
        });
        yield return LerpUtil.Lerp(0.15f, t =>
        {
            crownImage.transform.localScale = Vector3.Lerp(toScale, fromScale, t * t);
        });
    }
}
