using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example host as a new launch: the game's assemblies load afresh, so no static state is carried over, and the
/// host's output is returned. The prefs file stays, as on a device.
/// </summary>
sealed class Host : IDisposable
{
    static readonly string[] Fresh = { "Stubs", "Scripts", "Example" };

    public readonly string Prefs = Path.GetTempFileName();

    public Host(params string[] prefs)
    {
        File.WriteAllLines(Prefs, prefs);
    }

    sealed class Launch : AssemblyLoadContext
    {
        public Launch() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return Fresh.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    /// <summary>Starts the game on the prefs file and runs the commands; `before` runs first, in the launch's own assemblies.</summary>
    public string Run(string commands, string options = "", Action<Func<string, Type>> before = null)
    {
        var launch = new Launch();
        var file = Path.GetTempFileName();
        File.WriteAllText(file, commands);
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            var assemblies = Fresh.Select(n => launch.LoadFromAssemblyName(new AssemblyName(n))).ToArray();
            before?.Invoke(type => assemblies.Select(a => a.GetType(type)).First(t => t != null));
            var args = new[] { file, "--prefs", Prefs }.Concat(options.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
            assemblies[2].EntryPoint.Invoke(null, new object[] { args });
        }
        finally
        {
            Console.SetOut(console);
            File.Delete(file);
            launch.Unload();
        }
        return output.ToString();
    }

    /// <summary>What the last `show` printed.</summary>
    public static string LastShow(string output)
    {
        return output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
    }

    public string Saved(string key)
    {
        return File.ReadAllLines(Prefs).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
    }

    public void Dispose()
    {
        File.Delete(Prefs);
    }
}
