using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows "SMOOTH xN" for a moment after each smooth catch in a row.
/// </summary>
public class ScoreEffect : MonoBehaviour
{
    [SerializeField]
    Text text;

    void Awake()
    {
        text.enabled = false;
    }

    public void ShowSmooth(int count)
    {
        if (count < 1)
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(_Show(count));
    }

    IEnumerator _Show(int count)
    {
        text.text = string.Format("SMOOTH x{0}", count);
        text.enabled = true;
        yield return new WaitForSeconds(0.8f);
        text.enabled = false;
    }
}
