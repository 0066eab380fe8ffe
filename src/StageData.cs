/// <summary>
/// One stage's layout: the bars, the goal offset, the world's turn, the tips text and the trophy
/// time.
/// </summary>
public class StageData
{
    public int Id { get; }
    public int BarCount { get; }
    public float IntervalX { get; }
    public float RandomRangeX { get; }
    public float RandomRangeY { get; }
    public float GoalDiffX { get; }
    public float RotationZ { get; }
    public int LocalizeTipsId { get; }
    public float TrophySeconds { get; }

    public StageData(int id, int barCount, float intervalX, float randomRangeX, float randomRangeY,
        float goalDiffX, float rotationZ, int localizeTipsId, float trophySeconds)
    {
        Id = id;
        BarCount = barCount;
        IntervalX = intervalX;
        RandomRangeX = randomRangeX;
        RandomRangeY = randomRangeY;
        GoalDiffX = goalDiffX;
        RotationZ = rotationZ;
        LocalizeTipsId = localizeTipsId;
        TrophySeconds = trophySeconds;
    }
}
