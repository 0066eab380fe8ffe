/*
 * Applies one color theme to the camera background, the ground sprite and every obstacle sprite,
 * taking all three colors from the same index.
 */
using UnityEngine;

public class ColorCoordinator : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer ground;

    /// <summary>
    /// The ground, background and bar arrays are parallel: entry i of each one makes up theme i, so
    /// all three must keep the same length.
    /// </summary>
    Color[] groundColors = new Color[]
    {
        new Color32(156, 154, 134, 255),
        new Color32(46, 196, 182, 255),
        new Color32(224, 227, 218, 255),
        new Color32(203, 166, 195, 255),
        new Color32(140, 210, 90, 255),
        new Color32(255, 218, 142, 255),
    };
    Color[] backgroundColors = new Color[]
    {
        new Color32(244, 243, 235, 255),
        new Color32(239, 255, 233, 255),
        new Color32(255, 255, 243, 255),
        new Color32(248, 250, 255, 255),
        new Color32(248, 248, 255, 255),
        new Color32(255, 255, 245, 255),
    };
    Color[] barColors = new Color[]
    {
        new Color32(0, 0, 0, 255),
        new Color32(1, 22, 39, 255),
        new Color32(86, 98, 112, 255),
        new Color32(53, 56, 102, 255),
        new Color32(59, 78, 50, 255),
        new Color32(92, 25, 107, 255),
    };

    /// <summary>
    /// Gives the theme count from the bar array alone, so callers choosing an index in 0..Length-1
    /// depend on the other two arrays matching it.
    /// </summary>
    public int Length => barColors.Length;

    /// <summary>
    /// An index outside 0..Length-1 throws IndexOutOfRangeException, and every obstacle needs a
    /// SpriteRenderer component.
    /// </summary>
    public void SetColors(int index, Obstacle[] obstacles)
    {
        Camera.main.backgroundColor = backgroundColors[index];
        ground.color = groundColors[index];
        foreach (var item in obstacles)
        {
            item.GetComponent<SpriteRenderer>().color = barColors[index];
        }
    }
}
