using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual
{
    /// <summary>
    /// Watches the screen orientation and runs delayed actions.
    /// </summary>
    public class ApplicationStatusDetector : SingletonMonoBehaviour<ApplicationStatusDetector>
    {
        public static bool IsOrientationRotatable()
        {
            return Screen.orientation == ScreenOrientation.AutoRotation;
        }

        public UnityEvent<ScreenOrientation> OnChangeOrientation = new UnityEvent<ScreenOrientation>();

        private ScreenOrientation orientation;

        private void Awake()
        {
            orientation = Screen.orientation;
        }

        private void Update()
        {
            if (Screen.orientation != orientation)
            {
                orientation = Screen.orientation;
                OnChangeOrientation.Invoke(orientation);
            }
        }

        public void DoAfterSeconds(float seconds, Action action)
        {
            StartCoroutine(DoAfterSecondsCoroutine(seconds, action));
        }

        private IEnumerator DoAfterSecondsCoroutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
