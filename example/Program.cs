/*
 * Runs the game scripts outside the engine as a text-driven host. The static constructor registers
 * the menu and the level names with the scene manager and makes Scenes.Build its builder. Main
 * then loads the menu and hands each input line to Run until input ends or "quit" is typed, and
 * finally sends the quit message. Run dispatches on the line's first word. Some commands load a
 * scene, call a parameterless method or set a public field by reflection. Others fill the static
 * Input and PlayerPrefs state that later frames read, and frames and wait advance the engine. An
 * exception from any command is printed as one line, so a bad line never ends the loop.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. It builds the scenes, runs frames and takes the player's input
/// as typed commands, one a line, on standard input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Runs before the first use of Program, so the build list and builder exist before any scene
    /// command, whether from Main or from a test calling Run directly. Menu is entry 0, so Level1
    /// gets build index 1.
    /// </summary>
    static Program()
    {
        SceneManager.buildList.Add("Menu");
        SceneManager.buildList.AddRange(Scenes.levelNames);
        SceneManager.builder = Scenes.Build;
    }

    public static void Main()
    {
        // LoadScene only records the request, and the scene command builds it at once through
        // LoadPending, so the menu exists before the first line is read.
        Run("scene Menu");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
        Engine.Quit();
        Console.WriteLine("quit: menuController.openLogo = " + menuController.openLogo);
    }

    public static void Run(string line)
    {
        // RemoveEmptyEntries makes runs of spaces count as one, and a blank line gives no words
        // and falls into the empty case.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "":
                    break;
                case "scene":
                    // Loading at once rather than at the end of the next frame lets setup commands
                    // reach the new objects before any Start runs.
                    SceneManager.LoadScene(w[1]);
                    SceneManager.LoadPending();
                    break;
                case "click":
                    // The call goes to the first component on the object that has a public
                    // parameterless method of that name. GetMethod without binding flags finds
                    // public instance and static methods. A missing word throws
                    // IndexOutOfRangeException, which the catch below prints.
                    Component target = Find(w[1]).GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethod(w[2], Type.EmptyTypes) != null)
                        ?? throw new ArgumentException("no such method: " + w[1] + " " + w[2]);
                    target.GetType().GetMethod(w[2], Type.EmptyTypes).Invoke(target, null);
                    break;
                case "set":
                    // Every word after the field name is joined again, so a text value may hold
                    // spaces.
                    Set(Find(w[1]), w[2], string.Join(" ", w.Skip(3)));
                    break;
                case "pref":
                    PlayerPrefs.SetInt(w[1], int.Parse(w[2]));
                    break;
                case "key":
                    // Engine.Frame clears keysUp at the end of each frame, so a key given here is
                    // seen by exactly the next frame.
                    Input.keysUp.Add(Enum.Parse<KeyCode>(w[1]));
                    break;
                case "axis":
                    // An axis keeps its value until set again, so it acts as a held input across
                    // frames.
                    Input.axes[w[1]] = float.Parse(w[2], CultureInfo.InvariantCulture);
                    break;
                case "mouse":
                    // Only "1" presses the button; any other word releases it.
                    Input.mouse = w[1] == "1";
                    break;
                case "move":
                    Transform moved = Find(w[1]).transform;
                    // Sets the local position and keeps z, as in "move ScrollContent -700 0".
                    moved.localPosition = new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture), moved.localPosition.z);
                    break;
                case "frames":
                    Frames(int.Parse(w[1]));
                    break;
                case "wait":
                    // Turns seconds into whole frames of 0.02 s: "wait 1.02" runs 51 frames and
                    // "wait 4.5" runs 225. Time.timeScale does not change the count, only how far
                    // game time moves each frame.
                    Frames((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / Engine.frameSeconds));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("no such command: " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps an exception thrown inside an invoked method in
            // TargetInvocationException, so the inner message is the one printed.
            Console.WriteLine((e as TargetInvocationException)?.InnerException?.Message ?? e.Message);
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    static GameObject Find(string name)
    {
        // GameObject.Find skips inactive objects, so commands cannot reach an object until
        // something activates it.
        return GameObject.Find(name) ?? throw new ArgumentException("no such object: " + name);
    }

    /// <summary>
    /// An inspector value: a number, bool, text or enum name.
    /// </summary>
    static void Set(GameObject obj, string field, string text)
    {
        // Takes the first component that declares or inherits a public field of that name. An enum
        // field is parsed by member name and any other field goes through Convert.ChangeType with
        // the invariant culture, so "set LevelSettings type boxGame", "seconds 10.5" and "paused
        // true" all work.
        Component target = obj.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetField(field) != null)
            ?? throw new ArgumentException("no such field: " + obj.name + " " + field);
        FieldInfo f = target.GetType().GetField(field);
        f.SetValue(target, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, text) : Convert.ChangeType(text, f.FieldType, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The active scene, every active object with its components' values, then the saved prefs.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // The list is copied first, and inactive objects are left out.
        foreach (GameObject obj in Engine.objects.Where(o => o.activeSelf).ToList())
        {
            // A position at the origin is not printed.
            string at = obj.transform.position.Equals(Vector3.zero) ? "" : " at " + obj.transform.position;
            // The stub's implicit bool on Object turns a missing parent into false.
            string under = obj.transform.parent ? " under " + obj.transform.parent.name : "";
            Console.WriteLine(obj.name + at + under + string.Concat(obj.GetComponents<Component>().Where(c => !(c is Transform)).Select(Describe)));
        }
        Console.WriteLine("prefs: " + string.Join(" ", PlayerPrefs.saved.Select(p => p.Key + "=" + p.Value)));
    }

    /// <summary>
    /// Builds the " | Type field=value ..." part of a show line for one component.
    /// </summary>
    static string Describe(Component c)
    {
        // DeclaredOnly keeps only the component class's own members, so inherited ones such as
        // enabled or gameObject are not listed.
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
        // Null values, collections other than strings, GameObjects and components other than
        // Transforms are dropped. Remaining engine objects print by name, and floats print with at
        // most two decimals, so 0.7 shows as 0.7 and 1.234 as 1.23.
        var values = c.GetType().GetFields(flags).Select(f => (f.Name, f.GetValue(c)))
            .Concat(c.GetType().GetProperties(flags).Select(p => (p.Name, p.GetValue(c))))
            .Where(v => v.Item2 != null && !(v.Item2 is IEnumerable && !(v.Item2 is string)) && !(v.Item2 is GameObject) && (!(v.Item2 is Component) || v.Item2 is Transform))
            .Select(v => v.Name + "=" + (v.Item2 is UnityEngine.Object o ? o.name : v.Item2 is float n ? n.ToString("0.##", CultureInfo.InvariantCulture) : v.Item2));
        // Only a Behaviour can be disabled, so " disabled" is never added to a Transform.
        string disabled = c is Behaviour b && !b.enabled ? " disabled" : "";
        return " | " + c.GetType().Name + disabled + " " + string.Join(" ", values);
    }
}
