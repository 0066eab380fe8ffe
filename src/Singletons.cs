/*
 * Holds the scene's serialized UI references and gives callers show and hide helpers for its
 * panels and dialogs. The collect canvases and tutorial hints get their localized texts set each
 * time before they are shown. The other helpers pass straight through to their components. Goal is
 * assigned from outside this class.
 */
using System;
using HyperCasual.Store.Purchase;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's shared objects and dialogs, reached through Singletons.Instance.
/// </summary>
public class Singletons : SingletonMonoBehaviour<Singletons>
{
    [SerializeField]
    CanvasGroup collectCrownCanvas;
    [SerializeField]
    Text collectCrownTitle, collectCrownButtonText, skipCrownButtonText;
    [SerializeField]
    CanvasGroup collectTrophyCanvas;
    [SerializeField]
    Text collectTrophyTitle, collectTrophyButtonText, skipTrophyButtonText;
    [SerializeField]
    GameObject tutorialHold;
    [SerializeField]
    GameObject tutorialRelease;
    [SerializeField]
    SkinWindow skinWindow;
    [SerializeField]
    UnlockDialog unlockDialog;
    [SerializeField]
    TutorialBoard tutorialBoard;
    [SerializeField]
    ChallengeResult challengeResult;

    public Goal Goal { get; set; }

    public GameObject TutorialHold => tutorialHold;
    public GameObject TutorialRelease => tutorialRelease;

    /// <summary>
    /// This asks the purchase manager on every read. No result is cached.
    /// </summary>
    public bool HasRemoveAdsProduct => PurchaseManager.Instance.HasProduct(PurchaseManager.RemoveAdsProductId);

    public void CheckUnlock()
    {
        // This searches the scene for the Game component on each call, so the call fails if no
        // Game exists in the scene.
        FindObjectOfType<Game>().CheckUnlock();
    }

    public void ShowCollectCrownCanvas()
    {
        collectCrownTitle.text = L.Loc(40);
        collectCrownButtonText.text = L.Loc(41);
        skipCrownButtonText.text = L.Loc(42);
        collectCrownCanvas.Show();
    }

    public void HideCollectCrownCanvas()
    {
        collectCrownCanvas.Hide();
    }

    public void ShowCollectTrophyCanvas()
    {
        collectTrophyTitle.text = L.Loc(43);
        collectTrophyButtonText.text = L.Loc(44);
        skipTrophyButtonText.text = L.Loc(45);
        collectTrophyCanvas.Show();
    }

    public void HideCollectTrophyCanvas()
    {
        collectTrophyCanvas.Hide();
    }

    public void SetupTutorial()
    {
        // Passing true to GetComponentInChildren also finds inactive Text children, so the labels
        // are set even while the hints are hidden. Both hints then start hidden until the game
        // shows them.
        tutorialHold.GetComponentInChildren<Text>(true).text = L.Loc(21);
        tutorialRelease.GetComponentInChildren<Text>(true).text = L.Loc(22);
        tutorialHold.SetActive(false);
        tutorialRelease.SetActive(false);
    }

    public void ShowSkinWindow()
    {
        skinWindow.Show();
    }

    public void ShowUnlockSkin(Sprite skin, string unlockCondition)
    {
        unlockDialog.Show(skin, unlockCondition);
    }

    public void HideUnlockSkin()
    {
        unlockDialog.Hide();
    }

    public void ShowTutorialBoard()
    {
        // TutorialBoard.OK destroys the board once it has been read.
        if (tutorialBoard)
        {
            // Unity's bool check on an object is false once it has been destroyed, so after the
            // board is destroyed this call does nothing instead of touching it.
            tutorialBoard.Show();
        }
    }

    public void ShowChallengeResult(bool clear, ChallengeData data, Action onDailyUnlock, Action retry, float seconds)
    {
        challengeResult.Show(clear, data, onDailyUnlock, retry, seconds);
    }
}
