namespace HyperCasual
{
    /// <summary>
    /// Something that is set going once by Init.
    /// </summary>
    public interface IInitializable
    {
        bool IsInitialized { get; }

        void Init();
    }
}
