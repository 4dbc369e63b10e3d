using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The short host: starts the game as the player in its arguments (openid, nickname, optional head
/// image URL), then takes typed commands from standard input until its end.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: ./play.sh OPENID [NICKNAME [HEAD_IMAGE_URL]]");
            Environment.Exit(2);
        }
        Scenes.Start(args[0], args.Length > 1 ? args[1] : args[0], args.Length > 2 ? args[2] : "");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line);
        }
        Console.WriteLine("script exceptions: " + Engine.ExceptionCount);
    }

    /// <summary>
    /// Runs one command: wait SECONDS, tap X Y, show, or OBJECT METHOD [ARGS...] (as a button, an
    /// animation event or a native message would call it), or OBJECT FIELD VALUE.
    /// </summary>
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        if (w[0] == "wait") Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
        else if (w[0] == "tap") Engine.Tap(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
        else if (w[0] == "show") Console.Write(Show());
        else if (w.Length > 1) Call(w);
    }

    static void Call(string[] w)
    {
        GameObject g = Engine.objects.FirstOrDefault(o => o.name == w[0]) ?? Engine.objects.FirstOrDefault(o => o.name == w[0] + "(Clone)");
        foreach (MonoBehaviour mb in g?.GetComponents<MonoBehaviour>() ?? new MonoBehaviour[0])
        {
            MethodInfo m = mb.GetType().GetMethod(w[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo f = mb.GetType().GetField(w[1]);
            if (m != null)
            {
                var words = new Queue<string>(w.Skip(2));
                object[] args = m.GetParameters().Select(p =>
                    typeof(Delegate).IsAssignableFrom(p.ParameterType) ? null
                    : words.Count > 0 ? Parse(p.ParameterType, words.Dequeue())
                    : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
                Engine.Guard(() => m.Invoke(mb, args));
                Engine.Settle();
                return;
            }
            if (f != null && w.Length > 2)
            {
                f.SetValue(mb, Parse(f.FieldType, w[2]));
                return;
            }
        }
        Console.WriteLine("no " + w[1] + " on an object named " + w[0]);
    }

    static object Parse(Type t, string s) =>
        t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    /// <summary>The panel stack, top first, and every active Text.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        var stack = UIMgr.Instance == null ? null : (Stack<BasePanel>)typeof(UIMgr).GetField("panelStack", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UIMgr.Instance);
        sb.AppendLine("panels: " + string.Join(", ", stack?.Select(p => p.name) ?? new string[0]));
        foreach (GameObject g in Engine.objects.Where(o => o.activeInHierarchy))
            foreach (Text t in g.GetComponents<Text>())
                sb.AppendLine(g.name + ": " + t.text);
        return sb.ToString();
    }
}
