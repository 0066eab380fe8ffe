/*
 * Sets the start prompt to localized string id 1 on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGame : MonoBehaviour
{
    [SerializeField]
    private Text tapToStart;

    private void Awake()
    {
        tapToStart.text = L.Loc(1);
    }
}
