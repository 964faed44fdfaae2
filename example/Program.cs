// The start: plays Unity's part for the game's scripts under the stand-ins. It makes the boot scene's objects
// (Managers and LogoScene) with the game's own classes, runs frames, and passes the player's input in, read as
// lines from standard input so that a run can be scripted:
//   frames N                 run N frames of 1/60 s
//   seconds S                run S seconds of frames
//   call Type.Method [args]  call a public method of the live object of that type (what an NGUI button calls)
//   action Map/Action        perform an input action of the game's input actions
//   click Name               click the active object with that name (its NGUI button or its scripts' OnClick)
//   show Type.member         print a field or property of the live object of that type
//   quit                     end the run
// Given a scene's name (a test scene: HappeningTester, QuestTester, DialogueTester, FontAssetTester, TestPopup), the start
// opens that scene instead of the title, as the editor plays it.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    static ViewType shownView = ViewType.None;

    static int Main(string[] args)
    {
        if (args.Length > 0) Open(args[0]); else Boot();
        string line;
        while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    case "frames": Run(int.Parse(words[1])); break;
                    case "seconds": Run((int)(float.Parse(words[1]) * 60)); break;
                    case "call": Call(words[1], words.Skip(2).ToArray()); Run(1); break;
                    case "action": Perform(words[1]); Run(1); break;
                    case "click": Click(words[1]); Run(1); break;
                    case "show": Show(words[1]); break;
                    case "quit": return 0;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); return 1; }
        }
        return 0;
    }

    // The boot scene: the Managers object and the logo. The logo's publisher animation ends with an
    // animation event that calls LogoScene.OnFinish; the host plays that part.
    static void Boot()
    {
        BootScene.Make();
        var logo = UnityHost.AddSceneObject<LogoScene>("LogoScene");
        Run(120);
        logo.OnFinish();
        Run(60);
    }

    static void Open(string scene)
    {
        BootScene.Open(scene);
        Run(60);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            UnityHost.RunFrame();
            if (ViewLoaderExists() && ViewLoader.Instance.CurrentViewType != shownView)
            {
                shownView = ViewLoader.Instance.CurrentViewType;
                Console.WriteLine("[host] view: " + shownView);
            }
        }
    }

    static bool ViewLoaderExists() => UnityEngine.Object.FindObjectOfType<ViewLoader>() != null;

    static void Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        var type = typeof(Managers).Assembly.GetType(target.Substring(0, dot)) ?? throw new ArgumentException("no type " + target);
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length >= args.Length);
        var parameters = method.GetParameters();
        var values = parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object instance = method.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no live " + type.Name);
        method.Invoke(instance, values);
    }

    // Type.member[.member...]: a field or property of the live object of that type, and on through what it holds.
    static void Show(string target)
    {
        var path = target.Split('.');
        int start = 1;
        Type type = null;
        for (; start < path.Length && type == null; start++)
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(string.Join(".", path.Take(start)))).FirstOrDefault(t => t != null);
        start--;
        if (type == null) throw new ArgumentException("no type in " + target);
        object value = null;
        for (int i = start; i < path.Length; i++)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var member = type.GetMember(path[i], all).FirstOrDefault() ?? throw new ArgumentException("no member " + path[i]);
            bool isStatic = member is FieldInfo f ? f.IsStatic : ((PropertyInfo)member).GetMethod.IsStatic;
            if (i == start && !isStatic) value = UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no live " + type.Name);
            value = member is FieldInfo field ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value);
            if (value == null) break;
            type = value.GetType();
        }
        Console.WriteLine(target + " = " + (value ?? "null"));
    }

    static object Parse(string text, Type type) =>
        type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);

    static void Perform(string path)
    {
        var parts = path.Split('/');
        var action = Managers.Instance.InputActions.FindActionMap(parts[0]).FindAction(parts[1]);
        action.Perform();
    }

    // A click on the active object of that name: its NGUI button, or the OnClick of its scripts.
    static void Click(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<UIButton>().FirstOrDefault(b => b.gameObject.name == name && b.gameObject.activeInHierarchy);
        if (button != null) { button.Click(); return; }
        var target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.gameObject.name == name && b.gameObject.activeInHierarchy)
            ?? throw new ArgumentException("no active object " + name);
        target.gameObject.SendMessage("OnClick");
    }
}
