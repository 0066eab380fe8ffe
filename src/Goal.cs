/*
 * Runs the finish platform. Its two support colliders start disabled and switch on at the first
 * contact, unless Failed has been called. Excellent recolors the child sprites and raises the
 * shared ExcellentResult display. A contact from a player that is not in the goal-jump phase
 * triggers a light vibration, throttled by nextVibrateTime.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D support1;

    [SerializeField]
    private BoxCollider2D support2;

    private bool isFailed;

    /// <summary>
    /// Earliest Time.time at which another contact vibration may fire. Each vibration moves it 0.1
    /// s ahead, so repeated contacts inside that window stay silent.
    /// </summary>
    private float nextVibrateTime;

    private void Awake()
    {
        support1.enabled = false;
        support2.enabled = false;
    }

    public void Failed()
    {
        isFailed = true;
        support1.enabled = false;
        support2.enabled = false;
    }

    //成功したらExcellent表示
    internal void Excellent()
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer renderer in renderers)
        {
            // Sprites whose names start with "Bar" keep their color, "Rect" sprites take the
            // orange tone and every other child sprite takes the yellow one.
            if(renderer.name.StartsWith("Bar"))
            {
                continue;
            }
            if(renderer.name.StartsWith("Rect"))
            {
                renderer.color = new Color32(255, 121, 59, 255);
            }
            else
            {
                renderer.color = new Color32(255, 208, 0, 255);
            }
        }
        ExcellentResult.Instance.ShowExcellent();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isFailed)
        {
            return;
        }

        support1.enabled = true;
        support2.enabled = true;

        Player player = collision.gameObject.GetComponent<Player>();
        if (player && !player.IsGoalJumping)
        {
            if(Time.time > nextVibrateTime)
            {
                HyperCasual.SettingsObject<HyperCasual.Vibration.VibrationManager>.Instance.Vibrate(HyperCasual.Vibration.VibrationManager.VibrationType.ImpactLight);
                nextVibrateTime = Time.time + 0.1f;
            }
        }
    }
}
