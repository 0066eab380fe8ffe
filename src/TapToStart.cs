/*
 * Blinks the start prompt forever and writes the level label as Level, Extra or Challenge text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TapToStart : MonoBehaviour
{
    [SerializeField]
    Text text;

    [SerializeField]
    Text levelText;

    IEnumerator Start()
    {
        // The colour is copied once and only its alpha changes, so the text keeps its RGB; each
        // loop fades out over half a second and back in over half a second, a one-second cycle.
        var col = text.color;
        while (true)
        {
            yield return LerpUtil.Lerp(0.5f, t =>
            {
                col.a = 1.0f - t;
                text.color = col;
            });
            yield return LerpUtil.Lerp(0.5f, t =>
            {
                col.a = t;
                text.color = col;
            });
        }
    }

    public void SetLevel(int level)
    {
        if (Stages.IsExtraStage(level))
        {
            // With 100 stages, level 103 shows Extra 3.
            levelText.text = string.Format("Extra {0}", level - 100);
        }
        else
        {
            levelText.text = string.Format("Level {0}", level);
        }
    }

    public void SetChallenge(ChallengeData data)
    {
        levelText.text = string.Format("Challenge {0}", data.Id);
    }
}
