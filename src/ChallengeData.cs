using UnityEngine;

/// <summary>
/// A daily challenge on a stage: its three targets and the stars won, each saved in PlayerPrefs as
/// "Challenge{Id}{Second|Star|Smooth|Played}" = 1.
/// </summary>
public class ChallengeData
{
    public int Id { get; }
    public int StageId { get; }
    public int ClearSecond { get; }
    public int SmoothCount { get; }
    public Vector3 StarPosition { get; }

    bool isSecondOK, isStarOK, isSmoothOK, isPlayed;

    public bool IsSecondOK { get { return isSecondOK; } set { isSecondOK = value; Save("Second", value); } }
    public bool IsStarOK { get { return isStarOK; } set { isStarOK = value; Save("Star", value); } }
    public bool IsSmoothOK { get { return isSmoothOK; } set { isSmoothOK = value; Save("Smooth", value); } }
    public bool IsPlayed { get { return isPlayed; } set { isPlayed = value; Save("Played", value); } }

    public bool IsCompleted => isSecondOK && isStarOK && isSmoothOK;

    public ChallengeData(int id, int stageId, int clearSecond, int smoothCount, Vector3 starPosition)
    {
        Id = id;
        StageId = stageId;
        ClearSecond = clearSecond;
        SmoothCount = smoothCount;
        StarPosition = starPosition;
        Refresh();
    }

    public void Refresh()
    {
        isSecondOK = Load("Second");
        isStarOK = Load("Star");
        isSmoothOK = Load("Smooth");
        isPlayed = Load("Played");
    }

    string Key(string name) => string.Format("Challenge{0}{1}", Id, name);
    bool Load(string name) => PlayerPrefs.GetInt(Key(name), 0) == 1;
    void Save(string name, bool value) => PlayerPrefs.SetInt(Key(name), value ? 1 : 0);
}
