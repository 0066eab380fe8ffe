/*
 * Shows a one-time tutorial panel. Show fills three texts from L.Loc and fades the canvas group in
 * over 0.2 seconds; OK stores the shown flag in PlayerPrefs and destroys the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBoard : MonoBehaviour
{
    [SerializeField]
    Text titleText;

    public CanvasGroup canvasGroup;

    [SerializeField]
    Text tutorialText1;

    [SerializeField]
    Text tutorialText2;

    public static bool IsTutorialShown
    {
        // PlayerPrefs has no bool type, so the flag is stored as 1 or 0, and a missing key reads
        // as 0, meaning not shown.
        get { return PlayerPrefs.GetInt("IsTutorialShown", 0) == 1; }
        set { PlayerPrefs.SetInt("IsTutorialShown", value ? 1 : 0); }
    }

    public void OK()
    {
        IsTutorialShown = true;
        Destroy(gameObject);
    }

    public void Show()
    {
        titleText.text = L.Loc(L.TUTORIAL_TITLE);
        tutorialText1.text = L.Loc(L.TUTORIAL_TEXT1);
        tutorialText2.text = L.Loc(L.TUTORIAL_TEXT2);
        StartCoroutine(_Show());
    }

    IEnumerator _Show()
    {
        canvasGroup.Hide();
        // Raycasts are blocked during the fade, so taps cannot reach elements behind the panel
        // while it appears.
        canvasGroup.blocksRaycasts = true;
        yield return LerpUtil.Lerp(0.2f, t => { canvasGroup.alpha = t; });
        canvasGroup.Show();
    }
}
