using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skin window: lists every skin (unlocked or its condition, the current one marked) and
/// dresses the player in an unlocked one.
/// </summary>
public class SkinWindow : MonoBehaviour
{
    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    Text titleText;
    [SerializeField]
    Text listText;

    public void Show()
    {
        titleText.text = L.Loc(9);
        Refresh();
        canvasGroup.Show();
    }

    public void Hide()
    {
        canvasGroup.Hide();
    }

    public void Select(int index)
    {
        if (!Skin.IsUnlocked(index))
        {
            return;
        }
        Skin.CurrentSkinIndex = index;
        FindObjectOfType<Game>().UpdateSkin(index);
        Refresh();
    }

    void Refresh()
    {
        var sb = new StringBuilder();
        for (int i = 0; i < Skin.TotalCount; i++)
        {
            var state = Skin.IsUnlocked(i) ? "unlocked" : Skin.GetUnlockConditionMessage(i).Replace("\n", " ");
            sb.AppendFormat("{0}: {1}{2}\n", i, state, i == Skin.CurrentSkinIndex ? " [current]" : string.Empty);
        }
        listText.text = sb.ToString();
    }
}
