using System;
using System.Collections.Generic;

// Stands in for the remote-config service: it holds no values unless a test sets some.
public static class RemoteConfigService
{
    private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public static void SetValueForTest(string key, string value)
    {
        values[key] = value;
    }

    /// <summary>
    /// Answers with a copy of the values, as fetched.
    /// </summary>
    public static void Fetch(Action<Dictionary<string, string>> onFetched)
    {
        onFetched(new Dictionary<string, string>(values));
    }
}
