using System.Text;
using UnityEngine;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// Sends analytics events. The only sink here is the log: one line "event NAME param=value ...".
    /// </summary>
    public class AnalyticsManager
    {
        public static AnalyticsManager Instance { get; } = new AnalyticsManager();

        public void SendEvent(EventKey key)
        {
            Send(key);
        }

        public void SendEvent<T>(EventKey<T> key, T value)
        {
            Send(key, value);
        }

        public void SendEvent<T1, T2>(EventKey<T1, T2> key, T1 value1, T2 value2)
        {
            Send(key, value1, value2);
        }

        public void SendEvent<T1, T2, T3>(EventKey<T1, T2, T3> key, T1 value1, T2 value2, T3 value3)
        {
            Send(key, value1, value2, value3);
        }

        public void SendEvent<T1, T2, T3, T4>(EventKey<T1, T2, T3, T4> key, T1 value1, T2 value2, T3 value3, T4 value4)
        {
            Send(key, value1, value2, value3, value4);
        }

        private void Send(EventKey key, params object[] values)
        {
            var line = new StringBuilder("event ").Append(key.Name);
            for (int i = 0; i < values.Length; i++)
            {
                line.Append(' ').Append(key.ParamNames[i]).Append('=').Append(values[i]);
            }
            Debug.Log(line.ToString());
        }
    }
}
