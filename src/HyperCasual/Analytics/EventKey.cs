namespace HyperCasual.Analytics
{
    /// <summary>
    /// An analytics event's name and the names of its parameters; the type arguments are the
    /// parameters' types.
    /// </summary>
    public class EventKey
    {
        public EventKey(string name, params string[] paramNames)
        {
            Name = name;
            ParamNames = paramNames;
        }

        public string Name { get; private set; }

        public string[] ParamNames { get; private set; }
    }

    public class EventKey<T> : EventKey
    {
        public EventKey(string name, string paramName) : base(name, paramName) { }
    }

    public class EventKey<T1, T2> : EventKey
    {
        public EventKey(string name, string paramName1, string paramName2) : base(name, paramName1, paramName2) { }
    }

    public class EventKey<T1, T2, T3> : EventKey
    {
        public EventKey(string name, string paramName1, string paramName2, string paramName3) : base(name, paramName1, paramName2, paramName3) { }
    }

    public class EventKey<T1, T2, T3, T4> : EventKey
    {
        public EventKey(string name, string paramName1, string paramName2, string paramName3, string paramName4) : base(name, paramName1, paramName2, paramName3, paramName4) { }
    }
}
