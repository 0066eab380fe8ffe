/*
 * Displays a skin-unlock notice. Show sets the sprite and condition text, starts the back light
 * spinning and fades the group in over 0.1 seconds, enabling interaction only once the fade ends.
 * Hide and ReShow switch visibility and IsShowing without restarting the fade or the spin. OnUse
 * opens the skin window before hiding.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UnlockDialog : MonoBehaviour
{
    [SerializeField]
    Text unlockTitleLabel;

    [SerializeField]
    Image skinImage;

    [SerializeField]
    Image backLightImage;

    [SerializeField]
    Text unlockText;

    CanvasGroup cg;

    public bool IsShowing { get; private set; }

    void Awake()
    {
        // The canvas group comes from this same object, so Awake must run before Show, Hide or
        // ReShow.
        cg = GetComponent<CanvasGroup>();
    }

    public void Show(Sprite skinSprite, string unlockCondition)
    {
        IsShowing = true;
        skinImage.sprite = skinSprite;
        unlockText.text = unlockCondition;
        unlockTitleLabel.text = L.Loc(L.UNLOCK_SKIN);
        // This coroutine never ends on its own, so the one that an earlier Show started is
        // stopped first.
        StopAllCoroutines();
        StartCoroutine(RotateLight());
        StartCoroutine(_Show());
    }

    public void Hide()
    {
        IsShowing = false;
        cg.Hide();
    }

    public void ReShow()
    {
        IsShowing = true;
        cg.Show();
    }

    IEnumerator _Show()
    {
        cg.blocksRaycasts = true;
        // Squaring t makes the fade start slowly: halfway through, alpha is 0.25.
        yield return LerpUtil.Lerp(0.1f, t => cg.alpha = t * t);
        cg.interactable = true;
    }

    public void OnOk()
    {
        Hide();
    }

    public void OnUse()
    {
        Singletons.Instance.ShowSkinWindow();
        Hide();
    }

    IEnumerator RotateLight()
    {
        var tr = backLightImage.transform;
        var angle = tr.eulerAngles;
        while (true)
        {
            // One degree per frame, so the spin speed follows the frame rate; at 60 frames per
            // second, a full turn takes six seconds.
            ++angle.z;
            tr.eulerAngles = angle;
            yield return null;
        }
    }
}
