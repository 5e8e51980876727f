/*
 * Drives the game from the console. Main lays out the splash scene and prints it, runs one second
 * of frames and prints again, then passes each line of standard input to Do until input ends. Do
 * splits a line on spaces and matches its first word to a built-in action: waiting, setting the
 * car's velocity or the tilt, sending the messages physics would send, setting reachability, or
 * printing. Any other word goes to Press, which calls a public method by reflection, as a button
 * would. An exception from a command is printed and the loop carries on, so later lines still run.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does Unity's part for the game's scripts. It lays out scene 0, runs frames and takes
/// typed commands for what a player does, one a line on standard input.
/// </summary>
public static partial class Game
{
    const float Step = 0.02f;

    static void Main(string[] args)
    {
        Start(args.Contains("--clear-data"));
        Show();
        Run(1);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
            Do(line);
    }

    /// <summary>Lays out scene 0, the splash.</summary>
    public static void Start(bool clear)
    {
        clearData = clear;
        // Registers only when the build list is empty, so a second Start does not add the four
        // scenes again.
        if (Engine.BuildList.Count == 0)
            Register();
        Engine.Load(0);
    }

    /// <summary>Runs that many seconds of fixed frames, each scaled by Time.timeScale.</summary>
    public static void Run(float seconds)
    {
        // Rounds to whole 0.02 s steps. For example, wait 1 runs 50 frames, and wait 0.01 gives
        // 0.5, which Math.Round takes to the even 0, so no frame runs.
        for (int i = 0; i < Math.Round(seconds / Step); i++)
            Engine.Frame(Step);
    }

    public static void Do(string line)
    {
        Console.WriteLine("> " + line);
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                // A blank or all-space line has no words, so it is only echoed.
                case null: break;
                case "wait": Run(Number(words, 1)); break;
                case "drive":
                    SUVStatePattern car = Car();
                    // Forward and right follow the car's rotation. For example, drive 10 2 sets 10
                    // units a second ahead and 2 to its right, and each frame then moves the car
                    // by that velocity.
                    car.CarRigidbody.velocity = car.transform.forward * Number(words, 1) + car.transform.right * Number(words, 2);
                    break;
                case "tilt": Input.acceleration = new Vector3(Number(words, 1), 0, Number(words, 2)); break;
                case "jump":
                    // Acts out what physics would report on the ramp: the ramp's trigger is
                    // entered by the car's body collider, then the car leaves the ground collider
                    // from the race layout.
                    Object.FindObjectOfType<JumpTrigger>().gameObject.SendMessage("OnTriggerEnter", Body());
                    Car().gameObject.SendMessage("OnCollisionExit", new Collision(ground));
                    break;
                case "land": Car().gameObject.SendMessage("OnCollisionEnter", new Collision(ground)); break;
                case "hit": Object.FindObjectOfType<DestructionBox>().gameObject.SendMessage("OnCollisionEnter", new Collision(Body())); break;
                case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "show": Show(); break;
                default: Press(words); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }

    static float Number(string[] words, int index)
    {
        // A missing argument counts as 0. Parsing is invariant, so 1.5 needs a dot, and a word
        // that is not a number throws, which Do prints.
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0;
    }

    static SUVStatePattern Car()
    {
        return Object.FindObjectOfType<SUVStatePattern>() ?? throw new InvalidOperationException("no car in this scene");
    }

    static Collider Body()
    {
        // Searches the car object first, then its active children, so the Body child's collider is
        // found.
        return Car().GetComponentInChildren<Collider>();
    }

    /// <summary>A button press: Class.Method [arg] on the scene's active component of that class.</summary>
    static void Press(string[] words)
    {
        string[] names = words[0].Split('.');
        // Only a Class.Method word qualifies, such as MainMenu.Play, with the class looked up in
        // the assembly holding MainMenu; names[1] is read only when type is set.
        Type type = names.Length == 2 ? typeof(MainMenu).Assembly.GetType(names[0]) : null;
        MethodInfo method = type?.GetMethod(names[1]);
        if (method == null)
            throw new ArgumentException("unknown command or method " + words[0]);
        // With several active components of that type, the first in scene order receives the call.
        Object target = Object.FindObjectsOfType(type).FirstOrDefault() ?? throw new ArgumentException("no active " + names[0] + " in this scene");
        // Words that parse as integers are passed as int and the rest as strings; a count or type
        // the method does not accept makes Invoke throw, which Do prints.
        object[] args = words.Skip(1).Select(w => int.TryParse(w, out int n) ? (object)n : w).ToArray();
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // An exception raised inside the method is printed in full, with its stack, instead of
            // only the message that Do prints.
            Console.WriteLine(e.InnerException);
        }
    }

    /// <summary>What the player sees: the scene, the shown objects, every shown text and the saved keys.</summary>
    public static void Show()
    {
        Console.WriteLine("Scene: " + Engine.SceneName);
        // listed holds the objects the current layout registered through Shown, so only those are
        // named.
        Console.WriteLine("Shown: " + string.Join(", ", listed.Where(g => g.activeInHierarchy).Select(g => g.name)));
        foreach (Text text in Object.FindObjectsOfType(typeof(Text)))
            if (text.text != "")
                Console.WriteLine(text.name + ": " + text.text);
        Console.WriteLine("Saved: " + string.Join(", ", PlayerPrefs.All.Select(p => p.Key + "=" + p.Value)));
    }
}
