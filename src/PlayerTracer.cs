/*
 * Keeps this object 3 units ahead of the player in x. While running, it also moves the ground
 * along under the player and fills a progress gauge from start to goal. GameStart must come after
 * the goal exists, because it reads Singletons.Instance.Goal. GameOver stops the tracking, and
 * GameClear eases the lead from 3 to 0 over 1.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTracer : MonoBehaviour
{
    [SerializeField]
    private Player player;

    [SerializeField]
    private Transform startPoint;

    [SerializeField]
    private Image progressGauge;

    [SerializeField]
    private BackgroundTracer backgroundTracer;

    [SerializeField]
    private Rigidbody2D ground;

    float startPosX;
    float goalPosX;
    float distance;

    bool stopped = true;
    private Vector3 groundPos;

    private void Awake()
    {
        progressGauge.fillAmount = 0.0f;
        AdjustPosition();
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }

        AdjustPosition();
        groundPos.x = player.transform.position.x;
        ground.transform.position = groundPos;

        // Fraction of the start-to-goal x distance covered. For example, start 0, goal 40 and
        // player at 10 fill 0.25. The value is not clamped here.
        progressGauge.fillAmount = (player.transform.position.x - startPosX) / distance;
    }

    private void AdjustPosition()
    {
        var pos = transform.position;
        pos.x = player.transform.position.x + 3.0f;  
        transform.position = pos;
        backgroundTracer.AdjustPosition();
    }

    internal void GameStart()
    {
        stopped = false;
        startPosX = startPoint.transform.position.x;
        goalPosX = Singletons.Instance.Goal.transform.position.x;
        distance = goalPosX - startPoint.position.x;
        // Update only changes the ground's x, so its y and z stay as captured here.
        groundPos = ground.transform.position;
    }

    internal void GameOver()
    {
        stopped = true;
    }

    internal void GameClear()
    {
        stopped = true;

        StartCoroutine(_GameClear());
    }

    private System.Collections.IEnumerator _GameClear()
    {
        // pos keeps the y and z from the start of the ease, and only its x follows the player.
        var pos = transform.position;

        yield return LerpUtil.Lerp(1.5f, t =>
        {
            float x = Mathf.Lerp(3.0f, 0, t);

            pos.x = player.transform.position.x + x;
            transform.position = pos;
            backgroundTracer.AdjustPosition();
        });
    }
}
