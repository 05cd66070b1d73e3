// A stand-in for the Unity player, which is not on these machines: it builds the scene that the
// scripts expect, sends Awake and Start to Init, then runs one frame a line of input and prints what
// the scripts did.
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Player
{
    public const float frameTime = 0.02f;

    static readonly Dictionary<FieldInfo, object> firstValues = new[] { typeof(Init), typeof(GO) }
        .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .ToDictionary(field => field, field => field.GetValue(null));

    public static void Main() => Run(Console.In, Console.Out);

    /// <summary>Empties the scene, the input and the requests, and sets the scripts' static fields
    /// back to their first values, as Unity does when play starts.</summary>
    public static void NewScene()
    {
        GameObject.scene.Clear();
        Application.requests.Clear();
        Input.touchCount = 0;
        NextFrame();
        Time.deltaTime = frameTime;
        foreach ((FieldInfo field, object value) in firstValues)
            field.SetValue(null, value);
    }

    public static void Run(TextReader input, TextWriter output)
    {
        NewScene();
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject host = new GameObject("Init");
        host.AddComponent<Init>();
        host.SendMessage("Awake");
        host.SendMessage("Start");

        string line;
        while (!Application.requests.Contains("Quit") && (line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            int frames = words[0] == "wait" ? (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / frameTime) : 1;
            for (int frame = 0; frame < frames; frame++)
            {
                NextFrame();
                if (frame == 0) Apply(words);
                int done = Application.requests.Count;
                host.SendMessage("Update");
                foreach (string request in Application.requests.Skip(done))
                    output.WriteLine(request);
            }
        }

        output.WriteLine("camera " + Camera.main.transform.position);
        foreach (GameObject go in GameObject.scene)
        {
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            output.WriteLine($"{go.name} position {go.transform.position} scale {go.transform.localScale}"
                + (renderer == null ? "" : $" sprite {renderer.sprite.rect.width}x{renderer.sprite.rect.height} color {renderer.color}"));
        }
    }

    /// <summary>Clears what lasts one frame; a finger that is down stays down.</summary>
    static void NextFrame()
    {
        Input.keysDown.Clear();
        Input.keysUp.Clear();
        Input.mouseButtonDown = Input.mouseButtonUp = false;
        if (Input.touchCount > 0 && Input.touch.phase is TouchPhase.Ended or TouchPhase.Canceled) Input.touchCount = 0;
        else if (Input.touchCount > 0) Input.touch = new Touch { phase = TouchPhase.Stationary, position = Input.touch.position };
    }

    static void Apply(string[] words)
    {
        float X(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "mousedown": Input.mouseButtonDown = true; goto case "mousemove";
            case "mouseup": Input.mouseButtonUp = true; goto case "mousemove";
            case "mousemove": Input.mousePosition = new Vector3(X(1), X(2), 0); break;
            case "touch":
                Input.touchCount = 1;
                Input.touch = new Touch { phase = Enum.Parse<TouchPhase>(words[1]), position = new Vector2(X(2), X(3)) };
                break;
            case "keydown": Input.keysDown.UnionWith(words.Skip(1).Select(Enum.Parse<KeyCode>)); break;
            case "keyup": Input.keysUp.UnionWith(words.Skip(1).Select(Enum.Parse<KeyCode>)); break;
            case "wait": break;
            default: throw new FormatException("Unknown line: " + string.Join(' ', words));
        }
    }
}
