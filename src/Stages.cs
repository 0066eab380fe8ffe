/*
 * Holds the fixed table of regular stages and answers two questions against it: whether a level
 * number lies past the table, and whether the highest cleared stage has reached its end. Levels
 * are 1-based, so level n reads row n-1, and each row's first argument is its own level number,
 * running 1 to 100. Other code sizes itself from this table, such as the trophy flags, so the row
 * count and the row order also fix how saved progress lines up with stages.
 */
using UnityEngine;

public static class Stages
{
    /// <summary>
    /// True only when the score manager's MaxClearStageID equals the row count exactly: with 100
    /// rows, a value of 100 gives true, while 99 or 101 both give false.
    /// </summary>
    public static bool IsAllCleared
    {
        get { return Data.Length == HyperCasual.StageSystem.StageScoreManager.Default.MaxClearStageID; }
    }

    /// <summary>
    /// A level is extra when it lies past the last row: with 100 rows, level 100 is regular and 101
    /// is extra. Zero and negative levels count as regular here, and callers such as Trophies then
    /// index row level-1, so they must pass 1 or more.
    /// </summary>
    public static bool IsExtraStage(int level)
    {
        // Strict less-than: a level equal to the row count is the last regular stage, not an extra
        // one.
        return Data.Length < level;
    }

    /// <summary>
    /// One row per regular stage, in level order; the array's length sets how many regular stages
    /// exist, where extra stages begin and how many trophy flags are stored. Trophies saves its
    /// flags by position, so inserting, removing or reordering rows shifts which saved flag belongs
    /// to which stage. TapToStart numbers extra stages as the level minus a literal 100, which
    /// matches IsExtraStage only while the table keeps exactly 100 rows. The field is public and
    /// not readonly, so assigning a new array changes all of these answers at once.
    /// </summary>
    public static StageData[] Data = new StageData[]
    {
        new StageData(1, 2, 0, 0, 1, -0.5f, 0, -1, 4.01f),
        new StageData(2, 3, 0, 1, 0.5f, -4, 0, -1, 3.92f),
        new StageData(3, 6, 1.5f, 0, 1, 0, 0, -1, 5.17f),
        new StageData(4, 6, 0, 0, 0.5f, 0, 1.5f, -1, 4.75f),
        new StageData(5, 8, 3.5f, 0, 0, 0, 0, -1, 7.04f),
        new StageData(6, 6, -1, 0, 0.5f, 0, -2f, -1, 4.85f),
        new StageData(7, 8, 1, 0.8f, 0.8f, 0, 0, -1, 6.24f),
        new StageData(8, 4, 10, 0, 0, 20, 0, -1, 7.04f),
        new StageData(9, 8, 0.5f, 0.5f, 0, 0, 0, -1, 6.43f),
        new StageData(10, 10, -0.5f, 0.5f, 0, 0, -2f, -1, 7.07f),
        new StageData(11, 12, 2, 0.5f, 1.25f, 0, 0, -1, 10.05f),
        new StageData(12, 10, 0, 0, 0.5f, 0, 0, -1, 7.24f),
        new StageData(13, 14, -1, 0, 0, 0, 2, -1, 7.61f),
        new StageData(14, 12, 0, 0, 1.6f, 0, 0, -1, 8.5f),
        new StageData(15, 14, -0.5f, 0, 0, 0, 0, -1, 8.29f),
        new StageData(16, 12, 3.5f, 0, 0, 0, 0, -1, 9.6f),
        new StageData(17, 16, 1, 0.5f, 0.5f, 0, 1, -1, 10.72f),
        new StageData(18, 14, 0, 0, 1, 0, 0, -1, 9.43f),
        new StageData(19, 16, -1.5f, 0, 1.5f, 0, 2, -1, 8.08f),
        new StageData(20, 14, 0, 0.4f, 0.9f, 0, 0, -1, 9.47f),
        new StageData(21, 8, 8, 1, 3, 13, 0, -1, 11.12f),
        new StageData(22, 16, 1, 0, 1.8f, 0, 0, -1, 13.44f),
        new StageData(23, 18, 0, 0, 1, 0, -1f, -1, 11.38f),
        new StageData(24, 14, -0.5f, 0.5f, 0, 0, 0, -1, 8.42f),
        new StageData(25, 16, 2, 0, 1.6f, 0, 0, -1, 12.93f),
        new StageData(26, 18, -1, 0, 0.5f, 0, 0, -1, 10.80f),
        new StageData(27, 20, 0, 0.5f, 1f, 0, -1f, -1, 12.57f),
        new StageData(28, 16, 0.5f, 1, 0.5f, 0, 0, -1, 9.87f),
        new StageData(29, 18, -2, 0, 0, 0, 0, -1, 8.49f),
        new StageData(30, 20, 0.5f, 0f, 1.6f, 0f, 0, -1, 13.89f),
        new StageData(31, 2, 15, 0, 5, 140, 0, 30, 12.01f),
        new StageData(32, 20, 0f, 0f, 0f, 0, 0f, -1, 12.44f),
        new StageData(33, 10, -0.5f, 0.95f, 0f, 0f, 0f, 31, 8.03f),
        new StageData(34, 22, 0f, 0f, 0f, 0f, 0f, -1, 13.15f),
        new StageData(35, 24, 0.5f, 0f, 1.5f, 2, 5f, -1, 16.12f),
        new StageData(36, 12, 4, 0, 3f, 0f, 0f, -1, 11.16f),
        new StageData(37, 12, 8, 0, 7f, 5, -5f, -1, 14.81f),
        new StageData(38, 24, 0f, 0.5f, 0.5f, 0f, 0f, -1, 15.37f),
        new StageData(39, 32, -1.5f, 0, 0f, 0, 0f, -1, 17.02f),
        new StageData(40, 30, 2f, 1f, 1f, 0f, 0f, -1, 21.63f),
        new StageData(41, 12, 0f, 0, 0f, 5, 10f, -1, 8.11f),
        new StageData(42, 14, 0f, 0.5f, 0f, 0f, 0f, -1, 8.71f),
        new StageData(43, 10, 0f, 0f, 0f, -2, -5f, -1, 7.77f),
        new StageData(44, 12, 0, 0, 5, 5, 6, -1, 10.54f),
        new StageData(45, 10, 10, 2f, 1f, 3f, 0f, 32, 9.52f),
        new StageData(46, 16, 0f, 0.5f, 0.5f, 0f, 1f, -1, 10.02f),
        new StageData(47, 14, 1f, 0f, 2f, 0, -2f, -1, 10.36f),
        new StageData(48, 14, -1, 0, 1.5f, 0, 0, -1, 8.64f),
        new StageData(49, 20, 0f, 0.5f, 0f, 0, 0f, -1, 11.85f),
        new StageData(50, 10, 6, 0f, 6f, 4, 3f, -1, 10.24f),
        new StageData(51, 20, -1.5f, 0, 0f, 0, 0, -1, 10.81f),
        new StageData(52, 14, 0, 1.5f, 0f, 0, 0, -1, 10.24f),
        new StageData(53, 4, 15, 5f, 1f, -20f, 5, -1, 4.51f),
        new StageData(54, 18, 0, 0.5f, 0.5f, 0f, 0f, -1, 11.72f),
        new StageData(55, 12, 0.5f, 0f, 2.5f, 0, 0f, -1, 10.06f),
        new StageData(56, 2, 10, 0, 0f, -42, 0f, -1, 8.72f),
        new StageData(57, 20, 0f, 0.5f, 0f, 0f, -0.5f, -1, 13.66f),
        new StageData(58, 24, 0.5f, 0f, 1.5f, 0f, 0f, -1, 15.81f),
        new StageData(59, 14, 3, 2.25f, 2.75f, 8.5f, 8f, -1, 10.34f),
        new StageData(60, 40, 0, 0, 0f, 0, 0f, -1, 23.18f),
        new StageData(61, 12, 1, 0, 2f, 0, -2f, -1, 9.57f),
        new StageData(62, 22, -1, 0, 1.5f, 0, 0f, -1, 13.32f),
        new StageData(63, 12, 0f, 1.3f, 0f, 0, 0, -1, 8.85f),
        new StageData(64, 18, 0, 0.5f, 0.5f, 0f, 0f, -1, 11.97f),
        new StageData(65, 8, 10, 3f, 1f, 0, -5f, -1, 7.70f),
        new StageData(66, 24, -1.5f, 0, 0f, 0, 1f, -1, 12.63f),
        new StageData(67, 16, 3f, 2.35f, 2.75f, 8f, 8f, -1, 13.20f),
        new StageData(68, 32, 0f, 0.5f, 0f, 0, 0f, -1, 19.79f),
        new StageData(69, 16, 1, 0, 2f, 0, -2f, -1, 13.02f),
        new StageData(70, 26, 0.5f, 0f, 1.5f, 0f, 0f, -1, 17.63f),
        new StageData(71, 100, 4, 0f, 0f, -970, 0f, 33, 6.06f),
        new StageData(72, 12, 0.5f, 0f, 2.3f, 0f, 0f, -1, 10.53f),
        new StageData(73, 20, 0f, 0.9f, 0.5f, 0, 0f, -1, 14.01f),
        new StageData(74, 14, 0f, 0, 1.4f, 0f, 0f, -1, 10.48f),
        new StageData(75, 22, 0f, 0.5f, 0f, 0, -0.5f, -1, 14.31f),
        new StageData(76, 12, 7f, 3f, 1f, 0f, -3f, -1, 13.24f),
        new StageData(77, 16, -2f, 0.5f, 0.5f, 0f, 3f, -1, 8.54f),
        new StageData(78, 2, 15, 0, 0f, -35, 0f, -1, 7.11f),
        new StageData(79, 18, 10f, 2.7f, 1f, 0f, 0f, -1, 21.14f),
        new StageData(80, 70, 0, 0.25f, 0.25f, 0f, 0f, -1, 42.41f),
        new StageData(81, 14, 0f, 1.8f, 3f, 0f, -1f, -1, 9.19f),
        new StageData(82, 14, -1.5f, 0, 1.8f, 0f, 0f, -1, 9.61f),
        new StageData(83, 4, 15, -10f, 10f, 40f, 5, -1, 6.36f),
        new StageData(84, 18, 0.75f, -0.5f, 2.5f, 2, 0f, -1, 14.2f),
        new StageData(85, 10, 1, 2f, 1f, -5, 0f, -1, 8.59f),
        new StageData(86, 24, 1f, 0f, 2f, 0f, 0f, -1, 16.72f),
        new StageData(87, 6, 10, 5f, 5f, 7f, -15f, -1, 10.14f),
        new StageData(88, 12, -0.5f, 1f, 1f, 0f, 5f, -1, 9.46f),
        new StageData(89, 16, 0f, 0f, 0f, 0, -3f, -1, 11.98f),
        new StageData(90, 28, -1, 0.25f, 0f, 0f, 0f, -1, 15.35f),
        new StageData(91, 14, 1, 0.25f, 2f, 0f, 0f, -1, 12.38f),
        new StageData(92, 3, 30, 15f, 4f, 18, 0f, -1, 6.13f),
        new StageData(93, 24, 0.5f, 0.3f, 0.6f, 0f, 0f, -1, 16.56f),
        new StageData(94, 16, 1f, 0f, 0.5f, 0f, 6f, -1, 11.68f),
        new StageData(95, 20, -1f, 0f, 0.5f, 0f, -2f, -1, 12.76f),
        new StageData(96, 2, 10, 0, 0f, -85, 10f, -1, 10.78f),
        new StageData(97, 16, 0f, 1f, 0.75f, 0f, 0f, -1, 11.91f),
        new StageData(98, 22, 6, 0f, 2.5f, 3f, 0f, -1, 21.70f),
        new StageData(99, 26, -2f, 0.5f, 0.5f, -2, 0f, -1, 14.12f),
        new StageData(100, 2, 60, 0, 0f, 168, 0f, -1, 7.64f),
    };
}
