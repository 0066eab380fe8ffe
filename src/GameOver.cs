/*
 * Fills the game-over screen's retry and skip-level labels with localized strings when the object
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {
    [SerializeField]
    private Text retryText;
    [SerializeField]
    private Text skipLevelText;

    void Awake() {
        retryText.text = L.Loc(23);
        skipLevelText.text = L.Loc(46);
    }
}
