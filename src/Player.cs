/*
 * Drives the swinging character. GameStart launches it. A press while a catchable bar is ahead
 * ties the player to that bar's catch point with a DistanceJoint2D. Holding steers the player and
 * draws the rope, and release frees it with extra spin. ObstacleMaker decides which bar can be
 * caught and tracks progress through CurrentIndex. Hitting the Goal runs the finish sequence in
 * _Goal. Hitting anything else except the start point ends the game, after first recording a
 * touched AnotherGoal. Events report clear, game over, the goal stop and star pickups.
 */
using System;
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField]
    private ObstacleMaker obstacleMaker;

    [SerializeField]
    private ScoreEffect scoreEffect;

    [SerializeField]
    private TrailRenderer trailRenderer;

    [SerializeField]
    private SpriteRenderer playerSprite;

    [SerializeField]
    private SpriteRenderer flagSprite;

    public event Action OnGameClear;
    public event Action OnGameOver;
    public event Action OnGoalStop;
    public event Action OnCatchStar;

    /// <summary>
    /// The bar currently held. Null means the player is not swinging, which is what isCatching
    /// reports.
    /// </summary>
    private Obstacle catchingObstacle;
    private Rigidbody2D rigid;
    private DistanceJoint2D joint;
    private LineRenderer lineRenderer;
    private bool isGameStarted;
    private bool isGameOver;
    private bool isGameClear;
    private float startTime;
    private float endTime;
    /// <summary>
    /// Set by TutorialStop and only blocks Move. The body is not frozen here; TutorialResume
    /// restores the velocity and angularVelocity saved at stop time.
    /// </summary>
    private bool isStopping;
    private Vector2 velocity;
    private float angularVelocity;

    
    /// <summary>
    /// 一つ前に捕まえた足場のBar番号
    /// </summary>
    private int lastCatchedBarNumber = -1;

    /// <summary>
    /// Number of smooth catches in a row. Any catch that turns the velocity 25 degrees or more
    /// resets it to 0.
    /// </summary>
    private int continueSuccessCount;

    private bool isCatching
    {
        get
        {
            return catchingObstacle != null;
        }
    }

    /// <summary>
    /// Meaningful only after GameClear has recorded endTime.
    /// </summary>
    public float ClearSeconds
    {
        get
        {
            return endTime - startTime;
        }
    }

    public int MaxSmoothCount { get; set; }


    public bool IsGoalJumping { get; private set; }

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        // Kinematic until GameStart, so gravity does not move the player before the first tap.
        rigid.isKinematic = true;
        joint = GetComponent<DistanceJoint2D>();
        joint.enabled = false;
        trailRenderer.enabled = false;
        flagSprite.enabled = false;
        lineRenderer = GetComponent<LineRenderer>();
    }

    public void TutorialStop()
    {
        velocity = rigid.velocity;
        angularVelocity = rigid.angularVelocity;
        isStopping = true;
    }

    public void TutorialResume()
    {
        isStopping = false;
        rigid.velocity = velocity;
        rigid.angularVelocity = angularVelocity;
    }

    public void SetSkin(Sprite sprite)
    {
        playerSprite.sprite = sprite;
    }

    public void SetTrail(Gradient gradient)
    {
        trailRenderer.colorGradient = gradient;
    }

    public void GameStart()
    {
        rigid.isKinematic = false;

        // Launches up and to the right. The negative torque impulse adds a small clockwise spin.
        rigid.velocity = new Vector2(5.5f, 13.0f);

        rigid.AddTorque(-0.05f, ForceMode2D.Impulse);

        isGameStarted = true;

        startTime = Time.time;

        HyperCasual.SettingsObject<HyperCasual.Vibration.VibrationManager>.Instance.Vibrate(HyperCasual.Vibration.VibrationManager.VibrationType.ImpactLight);
    }

    public void GameClear()
    {
        endTime = Time.time;
        OnGameClear();

        StartCoroutine(_Goal());
    }

    /// <summary>
    /// Steers toward the goal for at most 0.5 s, then stops and straightens the rotation. It then
    /// freezes rotation and waits for the body to settle before notifying ExcellentResult.
    /// </summary>
    private IEnumerator _Goal()
    {
        //ゴールに近づく
        var goal = GameObject.FindObjectOfType<Goal>();

        // A local deadline that hides the endTime field, so the time recorded in GameClear is left
        // untouched.
        float endTime = Time.time + 0.5f;

        Vector3 diff;
        do
        {
            //要素ズレてたら修正
            diff = goal.transform.position - transform.position;
            // Caps the rightward gap at 2, so the speed toward the goal in x is at most 5 units/s.
            // The loop ends once the x gap is 0.1 or less, or after 0.5 s.
            diff.x = Mathf.Min(diff.x, 2);
            rigid.velocity = diff * 2.5f;
            yield return null;
        } while (diff.x > 0.1f && Time.time < endTime);

        rigid.velocity = Vector2.zero;
        rigid.angularVelocity = 0;
        OnGoalStop();


        //ぴったり合うように回転きれいにする
        var from = transform.rotation;
        var to = Quaternion.identity;
        yield return LerpUtil.Lerp(0.5f, t =>
        {
            transform.rotation = Quaternion.Slerp(from, to, t);
        });
        transform.eulerAngles = Vector3.zero;
        


        //跳ねるのは別のコローチンで
        rigid.velocity = Vector2.zero;
        rigid.angularVelocity = 0;

        // One frame passes after velocity is zeroed, before rotation is frozen.
        yield return null;

        rigid.constraints = RigidbodyConstraints2D.FreezeRotation;

        // Waits until speed drops below 0.1, since the squared magnitude is compared with 0.01.
        // The body is non-kinematic at this point.
        yield return new WaitUntil(() => rigid.velocity.sqrMagnitude < 0.01f);

        ExcellentResult.Instance.OnGoalStop();
    }

    /// <summary>
    /// 支柱にたどり着いたあと、指定時間跳ねる
    /// </summary>
    public IEnumerator GoalJump()
    {
        // Loops until whoever started this coroutine stops it, adding an upward impulse of 2.5
        // every 0.5 s. IsGoalJumping makes Goal skip its contact vibration.
        rigid.isKinematic = false;
        IsGoalJumping = true;
        while (true)
        {
            rigid.AddForce(new Vector2(0,2.5f),ForceMode2D.Impulse);

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// 跳ね終わったあとに旗アニメ
    /// </summary>
    public IEnumerator GoalFlag()
    {
        // A y rotation above 90 degrees is treated as facing left, so the flag is placed on the
        // other side.
        float dx = transform.eulerAngles.y > 90 ? -0.25f : 0.25f;
        Vector3 startPos = flagSprite.transform.position;
        Vector3 endPos = transform.position + new Vector3(dx,1);
        Quaternion startRot = flagSprite.transform.rotation;
        Quaternion endRot = Quaternion.identity;

        rigid.isKinematic = false;
        flagSprite.enabled = true;
        yield return LerpUtil.Lerp(0.25f, t =>
        {
            flagSprite.transform.position = Vector3.Lerp(startPos, endPos, t);
            flagSprite.transform.rotation = Quaternion.Lerp(startRot, endRot, t);
        });

    }

    private void Update()
    {
        if (!isGameStarted)
        {
            return;
        }

        // Once the game has ended, a held bar is released and input is ignored from then on.
        if (isGameOver || isGameClear)
        {
            if (isCatching)
            {
                ReleaseObstacle();
            }
            return;
        }

        // Order within a frame: steer the held bar, then try a new catch on press, then release on
        // lift.
        if (isCatching && Input.GetMouseButton(0) && !isStopping)
        {
            Move();
        }

        // IsCatchable and GetNextObstacle both advance ObstacleMaker's CurrentIndex to the
        // player's x before the bar is picked.
        if (Input.GetMouseButtonDown(0) && obstacleMaker.IsCatchable(transform.position))
        {
            CatchObstacle(obstacleMaker.GetNextObstacle(transform.position));
        }

        if (isCatching && Input.GetMouseButtonUp(0))
        {
            ReleaseObstacle();
        }
    }

    private void ReleaseObstacle()
    {
        joint.enabled = false;
        joint.connectedBody = null;
        catchingObstacle = null;
        lineRenderer.positionCount = 0;

        SoundManager.Instance.Release.Play();
        //回転が速くなるように慣性をつける
        rigid.angularVelocity = 0;
        // Angular velocity is reset before the impulse, so every release gives the same spin no
        // matter how fast the player turned while holding.
        rigid.AddTorque(0.25f, ForceMode2D.Impulse);
    }

    private void Move()
    {
        // 補正をかける
        rigid.AddForce(rigid.velocity * 0.15f);

        //LineRendererの描画
        Vector3 playerPos = transform.position;
        // The rope starts 5% of the way from the player to the catch point. The player is rotated
        // so its local up points at the catch point, which is the atan2 angle minus 90 degrees.
        Vector3 objectPos = catchingObstacle.CatchPoint.transform.position;


        Vector3 lineEnd = Vector3.Lerp(playerPos, objectPos, 0.05f);
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, lineEnd);
        lineRenderer.SetPosition(1, objectPos);

        Vector3 angle = transform.eulerAngles;
        angle.z = Mathf.Atan2(objectPos.y - playerPos.y,
                            objectPos.x - playerPos.x) * Mathf.Rad2Deg - 90f;
        transform.eulerAngles = angle;
    }

    private void CatchObstacle(Obstacle obstacle)
    {
        // lastCatchedBarNumber starts at -1, so the first catch passes. After catching bar 1, for
        // example, another catch waits until CurrentIndex reaches 3, the next odd index.
        if (lastCatchedBarNumber >= obstacleMaker.CurrentIndex)
        {
            //ジャンプしてまだ前のバーにたどり着いていない状態
            //再掴みしたら心あたりが良くない
            return;
        }
        lastCatchedBarNumber = obstacleMaker.CurrentIndex;

        // StartCoroutine runs ShowSmooth up to its first yield right away, so the starting
        // velocity is read before the joint is attached.
        StartCoroutine(ShowSmooth());

        joint.connectedBody = obstacle.CatchPoint;
        joint.enabled = true;

        catchingObstacle = obstacle;
        trailRenderer.enabled = true;

        obstacle.Catch();

        HyperCasual.SettingsObject<HyperCasual.Vibration.VibrationManager>.Instance.Vibrate(HyperCasual.Vibration.VibrationManager.VibrationType.ImpactMedium);

        SoundManager.Instance.Kaze.Play();
        SoundManager.Instance.Success.Play();
    }

    private IEnumerator ShowSmooth()
    {
        var from = rigid.velocity;
        // Waiting three frames lets the joint bend the path before the two directions are
        // compared. A turn under 25 degrees counts as smooth.
        yield return null;
        yield return null;
        yield return null;

        var to = rigid.velocity;

        //どれくらい曲がったか
        float angle = Vector3.Angle(from, to);
        if(angle < 25)
        {
            continueSuccessCount += 1;
            MaxSmoothCount = Mathf.Max(continueSuccessCount,MaxSmoothCount);
        }
        else
        {
            continueSuccessCount = 0;
        }
        scoreEffect.ShowSmooth(continueSuccessCount);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isGameStarted || isGameOver || isGameClear)
        {
            return;
        }

        // Contacts with the object named StartPoint never end the game.
        if(collision.gameObject.name == "StartPoint")
        {
            return;
        }

        trailRenderer.enabled = false;

        Goal goal = collision.gameObject.GetComponent<Goal>();
        if(goal != null)
        {
            isGameClear = true;
            GameClear();
            return;
        }

        var anotherGoal = collision.gameObject.GetComponent<AnotherGoal>();
        if (anotherGoal != null)
        {
            // Reaching an extra goal unlocks it, but the run still ends as a game over.
            PlayerPrefs.SetInt(anotherGoal.UnlockKey, 1);
        }

        isGameOver = true;
        OnGameOver();
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        var star = collision.gameObject.GetComponent<Star>();
        // A star is only collected while something is subscribed to OnCatchStar; otherwise it
        // stays in place.
        if(star && OnCatchStar!=null)
        {
            Destroy(collision.gameObject);
            SoundManager.Instance.GetStar.Play();
            OnCatchStar();
        }
    }

}
