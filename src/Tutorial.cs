/*
 * Runs a two-step hold-and-release tutorial. When the player passes x 0.8 without the mouse button
 * held, it nearly freezes time and waits for a hold; when the player passes x 8.7 with the button
 * still held, it freezes again and waits for a release. Init must supply the player, and Start
 * waits until it has.
 */
using System.Collections;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    Player player;

    public void Init(Player player)
    {
        this.player = player;
        Singletons.Instance.SetupTutorial();
    }

    IEnumerator Start()
    {
        // Unity's object truth test keeps this waiting while the player is null or destroyed.
        yield return new WaitUntil(() => player);
        yield return new WaitUntil(() => player.transform.position.x > 0.8f);
        if (!Input.GetMouseButton(0))
        {
            Stop();
            yield return WaitHold();
            ResumePlay();
        }
        yield return new WaitUntil(() => player.transform.position.x > 8.7f);
        if (Input.GetMouseButton(0))
        {
            Stop();
            yield return WaitRelease();
            ResumePlay();
        }
    }

    void Stop()
    {
        player.TutorialStop();
        // WaitUntil and yield null still check once per frame regardless of timeScale, so the
        // waiting coroutines keep polling input while the game barely moves.
        Time.timeScale = 0.0001f;
    }

    void ResumePlay()
    {
        Time.timeScale = 1f;
        Singletons.Instance.TutorialHold.SetActive(false);
        player.TutorialResume();
    }

    IEnumerator WaitHold()
    {
        Singletons.Instance.TutorialHold.SetActive(true);
        // The wait ends when the button is released after being held for at least one frame, or
        // after 11 consecutive held frames, whichever comes first.
        int count = 0;
        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                ++count;
            }
            else if (count >= 1)
            {
                break;
            }
            else { count = 0; }
            if (count > 10) { break; }
            yield return null;
        }
        Singletons.Instance.TutorialHold.SetActive(false);
    }

    IEnumerator WaitRelease()
    {
        Singletons.Instance.TutorialRelease.SetActive(true);
        yield return new WaitUntil(() => Input.GetMouseButtonUp(0));
        Singletons.Instance.TutorialRelease.SetActive(false);
    }
}
