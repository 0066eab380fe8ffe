/*
 * Sets five title-screen labels once, in Awake, each to the result of L.Loc for the matching L
 * constant.
 */
using UnityEngine;
using UnityEngine.UI;

    public class Title : MonoBehaviour
    {
        [SerializeField]
        Text gameTitle;

        [SerializeField]
        Text tapToStart;

        [SerializeField]
        Text skins;

        [SerializeField]
        Text vip;

        [SerializeField]
        Text daily;

        void Awake()
        {
            // Awake runs before any Start on the scene's objects, so the labels are filled before
            // other scripts begin.
            gameTitle.text = L.Loc(L.GAME_TITLE);
            tapToStart.text = L.Loc(L.TAP_TO_START);
            skins.text = L.Loc(L.SKINS);
            vip.text = L.Loc(L.VIP);
            daily.text = L.Loc(L.DAILY);
        }
    }
