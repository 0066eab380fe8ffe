using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// A settings asset with one shared instance: the asset named after the type in Resources, or a
    /// new one with the defaults when there is none.
    /// </summary>
    public class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                    if (instance == null)
                    {
                        instance = CreateInstance<T>();
                    }
                }
                return instance;
            }
        }

        public bool IsInitialized { get; protected set; }
    }
}
