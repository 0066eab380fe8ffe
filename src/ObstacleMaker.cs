/*
 * Builds a stage's bars, its main goal and any extra goal from StageData, then tells the player
 * which bar lies ahead. CurrentIndex only moves forward. Seek advances it past each bar whose x is
 * left of the queried position, and IsCatchable, IsLast and GetNextObstacle all share and update
 * it. GenerateObstacles must run before those queries, because they read stage and obstacles. On
 * clear, GameClear slides the ground back up toward its starting height.
 */
using System.Collections;
using UnityEngine;

public class ObstacleMaker : MonoBehaviour
{
    [SerializeField]
    private Obstacle obstaclePrefab;

    [SerializeField]
    private GameObject goalPrefab;

    [SerializeField]
    private AnotherGoal anotherGoalPrefab;

    [SerializeField]
    private GameObject ground;

    [SerializeField]
    private ColorCoordinator colorCoordinator;

    [SerializeField]
    private Star starPrefab;

    private StageData stage;
    private Vector3 startPosition;
    private Obstacle[] obstacles;
    private Vector3 initialGoalPosition;

    public int CurrentIndex { get; private set; }
    
    /// <summary>
    /// Only odd indices count as catchable, matching the high bars whose catch points stay active.
    /// Bar 0 is hidden, so once the position is more than 2 units in x from the start, index 0 is
    /// moved on to 1.
    /// </summary>
    internal bool IsCatchable(Vector3 pos)
    {
        Seek(pos);

        if (CurrentIndex >= obstacles.Length)
        {
            return false;
        }

        if(CurrentIndex == 0 && Mathf.Abs(pos.x - startPosition.x) > 2)
        {
            CurrentIndex++;
        }

        return CurrentIndex % 2 != 0;
    }

    internal bool IsLast(Vector3 pos)
    {
        Seek(pos);
        return CurrentIndex >= stage.BarCount;
    }

    private void Seek(Vector3 pos)
    {
        // Relies on bar x growing with index, so a single forward scan is enough. The scan never
        // passes BarCount.
        while (CurrentIndex < stage.BarCount && pos.x > obstacles[CurrentIndex].transform.position.x)
        {
            CurrentIndex++;
        }
    }

    internal Obstacle GetNextObstacle(Vector3 position)
    {
        Seek(position);

        return obstacles[CurrentIndex];
    }

    public void GameClear()
    {
        StartCoroutine(_MoveGoal());
    }

    private IEnumerator _MoveGoal()
    {
        // The ground starts three quarters of the way from its lowered position back to its
        // initial one and rises the rest of the way. Only y changes, because both x values are
        // pinned to the ground's current x.
        Vector3 from = Vector3.Lerp(ground.transform.position, initialGoalPosition, 0.75f);
        Vector3 to = initialGoalPosition;

        from.x = ground.transform.position.x;
        to.x = ground.transform.position.x;
        // This is a squared distance, so 0.1 corresponds to about 0.32 units.
        float diff = (from - to).sqrMagnitude;
        if(diff< 0.1f)
        {
            //ほとんど移動量がないならアニメイトしない
            yield break;
        }

        Rigidbody2D rig = ground.GetComponent<Rigidbody2D>();
        // MovePosition moves the ground through the physics body over 0.5 s.
        yield return LerpUtil.Lerp(0.5f, t =>
          {
              rig.MovePosition(Vector3.Lerp(from, to, t));
          });

    }

    public void GenerateObstacles(StageData stage,Vector3 startPosition)
    {
        this.stage = stage;
        this.startPosition = startPosition;

        this.initialGoalPosition = ground.transform.position;
        // Wide stages lower the ground by 6 + IntervalX; for example, IntervalX 4 drops it 10
        // units. _MoveGoal later raises it back toward initialGoalPosition.
        if(stage.IntervalX>= 4)
        {
            ground.transform.position -= new Vector3(0, 6 + stage.IntervalX);
        }

        obstacles = new Obstacle[stage.BarCount];

        // Bar spacing: IntervalX 2 gives 7.5 units between bars before the random jitter.
        float intervalX = stage.IntervalX + 5.5f;

        for(int i = 0; i < stage.BarCount; i++)
        {
            bool up = (i % 2 != 0);
            float x = 0;
            // Odd bars sit high at y 5 and keep their catch point. Even bars sit low at y -4 with
            // the catch point disabled.
            float y = up ? 5 : -4;
            x += Random.Range(-stage.RandomRangeX, stage.RandomRangeX);
            y += Random.Range(-stage.RandomRangeY, stage.RandomRangeY);

            Vector3 pos = new Vector3(i * intervalX - 0.7f + x,  y);

            obstacles[i] = Instantiate(obstaclePrefab, pos, Quaternion.identity,transform);
            
            if(!up)
            {
                obstacles[i].CatchPoint.gameObject.SetActive(false);
            }

            if (i == 0)
            {
                // Bar 0 is created but hidden, and it still takes index 0 for Seek.
                obstacles[0].gameObject.SetActive(false);
            }
        }

        // The goal goes one slot past the last bar plus 3.3, shifted by GoalDiffX. With BarCount 4
        // and spacing 7.5, x = 33.3 + GoalDiffX.
        var goalPos = new Vector3(stage.BarCount * intervalX + 3.3f + stage.GoalDiffX, -1);
        Singletons.Instance.Goal = Instantiate(goalPrefab, goalPos, Quaternion.identity).GetComponent<Goal>();
        
        // Stages 11, 21 and 31 add a second goal at fixed coordinates. When Player touches it, its
        // UnlockKey is stored in PlayerPrefs.
        if(stage.Id == 11)
        {
            goalPos.x = -12.5f;
            var goal11 = Instantiate(anotherGoalPrefab, goalPos, Quaternion.identity);
            goal11.UnlockKey = "AnotherGoal11";
        }

        if(stage.Id == 21)
        {
            goalPos.x = 4.7f;
            goalPos.y = -14;
            var goal21 = Instantiate(anotherGoalPrefab, goalPos, Quaternion.identity);
            goal21.UnlockKey = "AnotherGoal21";
        }

        if(stage.Id == 31)
        {
            goalPos.x = 251;
            var goal31 = Instantiate(anotherGoalPrefab, goalPos, Quaternion.identity);
            goal31.UnlockKey = "AnotherGoal31";
        }

        // Stage ids start at 1, so stage 1 uses color set 0 and later ids wrap around the
        // available sets.
        int index = (stage.Id - 1) % colorCoordinator.Length;
        colorCoordinator.SetColors(index, obstacles);
    }

    public void CreateStar(ChallengeData challengeData)
    {
        // No star is spawned when the challenge's star is already earned.
        if (challengeData.IsStarOK)
        {
            return;
        }

        Instantiate(starPrefab, challengeData.StarPosition, Quaternion.identity,transform);
    }
}
