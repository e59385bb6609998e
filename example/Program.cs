// The host: runs the game's frames on the engine stand-in and reads typed commands from standard input,
// one a line, until "quit" or the end of input. Debug.Log goes to standard output.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        // The invariant culture makes float.Parse and the F2 output use a dot on any machine, so
        // "0.5" always reads as one half.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "RunnerGame");
        Layout.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line, or one of spaces only, splits to nothing and is skipped.
            if (args.Length == 0) continue;
            try
            {
                switch (args[0])
                {
                    case "wait":
                        // A missing argument throws IndexOutOfRangeException and an unparsable one
                        // FormatException, and the catch below handles both.
                        Engine.Run(float.Parse(args[1]));
                        Console.WriteLine("time " + Time.time.ToString("F2") + " s, frame " + Time.frameCount);
                        break;
                    case "tap":
                        Touch(new Vector2(float.Parse(args[1]), float.Parse(args[2])), Vector2.zero);
                        break;
                    case "swipe":
                        // Each swipe moves 300 units from the screen centre; an unknown direction
                        // throws FormatException and is reported as bad arguments.
                        var d = args[1] switch { "left" => new Vector2(-300, 0), "right" => new Vector2(300, 0), "up" => new Vector2(0, 300), "down" => new Vector2(0, -300), _ => throw new FormatException() };
                        Touch(new Vector2(Screen.width / 2, Screen.height / 2), d);
                        break;
                    case "key":
                        var key = Enum.Parse<KeyCode>(args[1]);
                        // The key is held for one frame and released on the next, so code that
                        // polls for key down and for key up each sees its change.
                        Input.SetKey(key, true);
                        Engine.Step();
                        Input.SetKey(key, false);
                        Engine.Step();
                        break;
                    case "tilt":
                        // Only the x component changes, and the current y and z are kept.
                        Input.acceleration = new Vector3(float.Parse(args[1]), Input.acceleration.y, Input.acceleration.z);
                        break;
                    case "click":
                        var target = Layout.Find(args[1]);
                        // The checks run in order: missing or inactive, then blocked by a
                        // CanvasGroup on the object or any ancestor, then Button before Toggle.
                        if (target == null || !target.activeInHierarchy) Console.WriteLine("No active " + args[1]);
                        else if (Unclickable(target.transform)) Console.WriteLine(args[1] + " takes no clicks now (its CanvasGroup blocks no raycasts)");
                        else if (target.GetComponent<Button>() is Button b) b.OnPointerClick(new PointerEventData());
                        else if (target.GetComponent<Toggle>() is Toggle t) t.OnPointerClick(new PointerEventData());
                        else Console.WriteLine(args[1] + " is not a button");
                        break;
                    case "set":
                        if (Layout.Find(args[1])?.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(args[2]);
                        else Console.WriteLine("No slider " + args[1]);
                        break;
                    case "show":
                        // Layout names are tried first, then a scene-wide search by name.
                        var o = Layout.Find(args[1]) ?? GameObject.Find(args[1]);
                        if (o == null) { Console.WriteLine("No " + args[1]); break; }
                        Console.WriteLine(args[1] + ": active " + o.activeInHierarchy + ", position " + o.transform.position
                            + (o.GetComponent<Text>() is Text text ? ", text \"" + text.text + "\"" : "")
                            + (o.GetComponent<Graphic>() is Graphic gr ? ", colour " + gr.color : "")
                            + (o.GetComponent<CanvasGroup>() is CanvasGroup g ? ", alpha " + g.alpha.ToString("F2") : "")
                            + (o.GetComponent<Slider>() is Slider s ? ", value " + s.value.ToString("F2") : "")
                            + (o.GetComponent<Toggle>() is Toggle tg ? ", on " + tg.isOn : "")
                            + string.Concat(o.GetComponentsInChildren<AudioSource>().Select(a => ", " + a.clip?.name + (a.isPlaying ? " playing" : " stopped") + " at volume " + a.volume.ToString("F2"))));
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine("Unknown command: " + args[0]);
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Bad arguments: " + line);
            }
        }
    }

    // As Unity's raycaster: no click reaches a button under a CanvasGroup that blocks no raycasts.
    static bool Unclickable(Transform t) => t != null && (t.GetComponent<CanvasGroup>() is CanvasGroup g && !g.blocksRaycasts || Unclickable(t.parent));

    // A finger (and the mouse button) down at a point, moved by a distance over a few frames, then lifted.
    static void Touch(Vector2 at, Vector2 move)
    {
        // A tap lasts one frame and a swipe six. At i / 5 the touches sit at 0, 0.2 … 1.0 of the
        // move, so the last Moved touch reaches the end point.
        int frames = move == Vector2.zero ? 1 : 6;
        Input.mousePosition = at;
        Input.SetKey(KeyCode.Mouse0, true);
        for (int i = 0; i < frames; i++)
        {
            Input.QueueTouches(new Touch { position = at + move * (i / 5f), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            Engine.Step();
        }
        // The mouse jumps to the end point only on release, one frame after the last Moved touch.
        Input.mousePosition = at + move;
        Input.SetKey(KeyCode.Mouse0, false);
        Input.QueueTouches(new Touch { position = at + move, phase = TouchPhase.Ended });
        Engine.Step();
    }
}
