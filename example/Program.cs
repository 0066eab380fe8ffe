using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: does the engine's part. Builds and loads the "Main" scene, then reads commands, one a line
/// (`#` starts a comment), from FILE or standard input. See README.md.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string file = null, prefs = "game.prefs";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--prefs": prefs = args[++i]; break;
                case "--lang": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i]); break;
                case "--offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                default: file = args[i]; break;
            }
        }
        EngineHost.UsePrefsFile(prefs);
        EngineHost.RegisterScene("Main", MainScene.Build);
        EngineHost.Boot("Main", typeof(Game).Assembly, typeof(EngineHost).Assembly);
        var input = file == null ? Console.In : new StreamReader(file);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Split('#')[0].Trim();
            if (line.Length > 0)
            {
                Console.WriteLine("> " + line);
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
        }
        return 0;
    }

    static void Run(string[] words)
    {
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        switch (words[0])
        {
            case "frames": EngineHost.RunFrames(int.Parse(words[1])); break;
            case "press": EngineHost.SetMouseButton(true); break;
            case "release": EngineHost.SetMouseButton(false); break;
            case "move": player.transform.position = new Vector3(Number(words[1]), Number(words[2])); break;
            case "collide":
            case "trigger":
                var type = FindType(words[1]);
                if (type == null)
                {
                    break;
                }
                var other = Holder(type);
                if (other == null)
                {
                    Console.WriteLine("no active " + words[1]);
                }
                else if (words[0] == "collide")
                {
                    EngineHost.Collide(player.gameObject, other);
                }
                else
                {
                    EngineHost.Trigger(player.gameObject, other);
                }
                break;
            case "call": Call(words[1], words.Skip(2).FirstOrDefault()); break;
            case "show": Show(); break;
            case "prefs":
                foreach (var pref in PlayerPrefs.Lines())
                {
                    Console.WriteLine("  " + pref);
                }
                break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>A type of the game's own assembly; a name that is none prints `unknown type NAME`.</summary>
    static Type FindType(string name)
    {
        var type = typeof(Game).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
        if (type == null)
        {
            Console.WriteLine("unknown type " + name);
        }
        return type;
    }

    /// <summary>The first active object holding a component of that type.</summary>
    static GameObject Holder(Type type)
    {
        return EngineHost.LiveObjects().FirstOrDefault(go => go.GetComponents<Component>().Any(type.IsInstanceOfType));
    }

    /// <summary>A public method of the scene's component of that type, as a button's onClick calls it, or a public static one.</summary>
    static void Call(string target, string argument)
    {
        var dot = target.LastIndexOf('.');
        var type = FindType(target.Substring(0, dot));
        if (type == null)
        {
            return;
        }
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (argument == null ? 0 : 1));
        object instance = null;
        if (!method.IsStatic)
        {
            instance = EngineHost.LiveObjects().SelectMany(go => go.GetComponents<Component>()).First(type.IsInstanceOfType);
        }
        var parameters = method.GetParameters().Select(p => Parse(argument, p.ParameterType)).ToArray();
        method.Invoke(instance, parameters);
    }

    static object Parse(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(string)) return text;
        return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each player (its skin, position, and a jump or raised flag), each shown CanvasGroup by name with the texts, images
    /// and buttons under it, then the texts under none.
    /// </summary>
    static void Show()
    {
        foreach (var player in EngineHost.LiveObjects().Select(go => go.GetComponent<Player>()).Where(p => p != null))
        {
            var sprites = player.GetComponentsInChildren<SpriteRenderer>();
            Console.WriteLine("{" + player.name + " " + sprites[0].sprite + " at " + player.transform.position
                + (player.IsGoalJumping ? " jumping" : "") + (sprites[1].enabled ? " flag" : "") + "}");
        }
        var canvases = EngineHost.LiveObjects().Where(go => go.GetComponent<CanvasGroup>() != null).ToList();
        foreach (var canvas in canvases.Where(c => c.GetComponent<CanvasGroup>().alpha > 0f))
        {
            Console.WriteLine("[" + canvas.name + "]");
            Print(canvas);
        }
        var loose = EngineHost.LiveObjects().Where(go => go.transform.parent == null && !canvases.Contains(go));
        var texts = loose.SelectMany(go => go.GetComponentsInChildren<Text>()).Where(t => t.enabled && t.text.Length > 0).ToList();
        if (texts.Count > 0)
        {
            Console.WriteLine("[no canvas]");
            texts.ForEach(t => Console.WriteLine("  " + t.text.Replace("\n", " / ")));
        }
    }

    static void Print(GameObject go)
    {
        foreach (var c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text text when text.enabled && text.text.Length > 0:
                    Console.WriteLine("  " + text.text.TrimEnd('\n').Replace("\n", " / "));
                    break;
                case Image image when image.enabled:
                    Console.WriteLine("  (" + image.name + ": " + ColorName(image.color) + (image.fillAmount < 1f ? image.fillAmount.ToString(" 0.00", System.Globalization.CultureInfo.InvariantCulture) : "") + ")");
                    break;
                case Button button:
                    Console.WriteLine("  <" + button.name + ">");
                    break;
            }
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            var child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf && child.GetComponent<CanvasGroup>() == null)
            {
                Print(child);
            }
        }
    }

    static readonly Dictionary<string, Color> Names = new Dictionary<string, Color>
    {
        { "white", Color.white }, { "gray", Color.gray }, { "yellow", new Color(1f, 0.9f, 0f) }, { "black", Color.black },
        { "green", new Color(0.17f, 0.84f, 0.56f) }, { "orange", new Color(1f, 0.47f, 0.23f) },
    };

    static string ColorName(Color c)
    {
        return Names.OrderBy(n => Math.Abs(n.Value.r - c.r) + Math.Abs(n.Value.g - c.g) + Math.Abs(n.Value.b - c.b)).First().Key;
    }
}
