using UnityEngine;

/// <summary>
/// The daily challenges, one a day in turn. The star lies between two high bars of the stage.
/// </summary>
public static class DailyChallenges
{
    public static ChallengeData[] Data = new ChallengeData[]
    {
        // id, stage, clear within seconds, smooth streak, star position
        new ChallengeData(1, 3, 6, 2, new Vector3(13.3f, 2f)),
        new ChallengeData(2, 5, 8, 3, new Vector3(35.3f, 2f)),
        new ChallengeData(3, 7, 7, 3, new Vector3(25.3f, 2f)),
        new ChallengeData(4, 9, 7, 3, new Vector3(23.3f, 3f)),
        new ChallengeData(5, 12, 8, 4, new Vector3(32.3f, 2f)),
        new ChallengeData(6, 15, 9, 5, new Vector3(39.3f, 2f)),
        new ChallengeData(7, 18, 10, 5, new Vector3(43.3f, 3f)),
    };
}
