/*
 * Coroutine helpers. One drives a callback with a progress value from 0 up to 1 over a duration;
 * others run an action after a delay or after one frame. Each runs on the MonoBehaviour passed in.
 */
using System.Collections;
using UnityEngine;

public static class LerpUtil
{
    /// <summary>
    /// Progress is elapsed time divided by duration, advanced by each frame's deltaTime. The last
    /// value inside the loop is below 1, so a final call with exactly 1 follows. A duration of 0 or
    /// less skips the loop and calls with 1 only.
    /// </summary>
    public static IEnumerator Lerp(float duration, System.Action<float> action)
    {
        float time = 0;
        while(time < duration)
        {
            float lerp = time / duration;
            action(lerp);
            
            time += Time.deltaTime;
            yield return null;
        }

        action(1.0f);
    }

    /// <summary>
    /// Steps by a fixed interval instead of frame time. For duration 1 and interval 0.25 the action
    /// receives 0, 0.25, 0.5, 0.75 and then 1.
    /// </summary>
    public static IEnumerator LerpInterval(float duration,float interval, System.Action<float> action)
    {
        float time = 0;
        WaitForSeconds ws = new WaitForSeconds(interval);

        while (time < duration)
        {
            float lerp = time / duration;
            action(lerp);

            time += interval;
            yield return ws;
        }

        action(1.0f);
    }

    public static void StartLerp(MonoBehaviour runner, float duration, System.Action<float> action)
    {
        runner.StartCoroutine(Lerp(duration, action));
    }


    public static void DelayStart(MonoBehaviour runner, float delay,System.Action action)
    {
        runner.StartCoroutine(_DelayStart(delay, action));
    }

    private static IEnumerator _DelayStart(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public static void Delay1FrameStart(MonoBehaviour runner, System.Action action)
    {
        runner.StartCoroutine(_Delay1FrameStart(action));
    }

    private static IEnumerator _Delay1FrameStart(System.Action action)
    {
        yield return null;
        action();
    }
}
