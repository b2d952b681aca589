/*
 * Runs the game from text. Main registers the scene builders, starts build index 0 and passes each
 * input line to Run, which splits it into words and acts on the engine, on Input or on a live UI
 * component. Bad numbers, missing words and unknown commands all end up as FormatException or
 * IndexOutOfRangeException and are reported in one line, so the loop goes on. Show prints one line
 * per live object with only what differs from the defaults, and Numbers and Picture format the
 * values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part on a console: starts at scene 0 and takes one command a line from
/// standard input, until its end, quit, or Application.Quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Must come before Start, which loads scene 0 through the builders that Register puts in
        // Engine.scenes.
        Scenes.Register();
        Engine.Start(0);
        string line;
        // The quit flag is checked before reading, so an Application.Quit during the last command
        // ends the loop without waiting for more input.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
    }

    /// <summary>
    /// Carries out one command: show, click NAME [N], type NAME TEXT, tilt X, press NAME, hold NAME,
    /// release NAME, wait S, suspend or resume.
    /// </summary>
    public static void Run(string line)
    {
        // Repeated spaces give no empty words, and a blank line gives none at all, so the first
        // word is null and nothing happens.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var rest = string.Join(" ", words.Skip(1));
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "show":
                    Show();
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    // A missing name makes words[1] throw IndexOutOfRangeException, which is
                    // reported below; otherwise the first live Text on an object of that name is
                    // taken.
                    var field = Engine.Live().Select(o => o.GetComponent<Text>()).FirstOrDefault(t => t != null && t.gameObject.name == words[1]);
                    if (field == null)
                    {
                        Console.WriteLine("no text " + words[1]);
                        break;
                    }
                    // The words after the name are joined again: type Nickname Ann Lee sets Ann
                    // Lee, and no words set an empty text.
                    field.text = string.Join(" ", words.Skip(2));
                    break;
                case "tilt":
                    // An empty or malformed number throws FormatException; the invariant culture
                    // makes 0.5 parse whatever the locale.
                    Input.acceleration = new Vector3(float.Parse(rest, CultureInfo.InvariantCulture), 0);
                    break;
                case "press":
                    Input.SetButton(rest, true);
                    // The button is down for exactly this one frame, then up again.
                    Engine.Frame();
                    Input.SetButton(rest, false);
                    break;
                case "hold":
                case "release":
                    Input.SetButton(rest, words[0] == "hold");
                    break;
                case "wait":
                    // Engine.Run rounds to whole frames of 0.02 seconds, so wait 1 runs 50 frames,
                    // or fewer if a quit is asked for.
                    Engine.Run(double.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "suspend":
                case "resume":
                    Engine.Broadcast("OnApplicationPause", words[0] == "suspend");
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("not a command: " + line);
        }
    }

    /// <summary>
    /// Presses the N-th live button of that name, then runs a frame.
    /// </summary>
    private static void Click(string rest)
    {
        var words = rest.Split(' ');
        var name = rest;
        // The last word counts as an index only if it parses and is not the only word: click Play
        // 2 takes the second Play, while click 2 looks for a button named 2.
        if (words.Length > 1 && int.TryParse(words[^1], out var n))
        {
            name = string.Join(" ", words[..^1]);
        }
        else
        {
            n = 1;
        }

        var buttons = Engine.Live().Where(o => o.name == name).Select(o => o.GetComponent<Button>()).Where(b => b != null).ToList();
        // This covers no match, zero and negative indexes, as well as ones that are too large.
        if (n < 1 || n > buttons.Count)
        {
            Console.WriteLine("no button " + rest);
            return;
        }
        buttons[n - 1].onClick.Invoke();
        // The frame lets destroys and scene loads asked for by the listeners take effect before
        // the next command.
        Engine.Frame();
    }

    /// <summary>
    /// The scene's build index, then a line for each live object with what is not its default.
    /// </summary>
    private static void Show()
    {
        Console.WriteLine("scene " + Engine.sceneIndex);
        foreach (var o in Engine.Live())
        {
            var line = new StringBuilder(o.name);
            var t = o.transform;
            if (o.tag != "Untagged")
            {
                line.Append(" [" + o.tag + "]");
            }
            if (t.position.x != 0 || t.position.y != 0)
            {
                line.Append(" at " + Numbers(t.position.x, t.position.y));
            }
            if (t.localScale.x != 1 || t.localScale.y != 1)
            {
                line.Append(" scale " + Numbers(t.localScale.x, t.localScale.y));
            }
            if (t is RectTransform rect && (rect.sizeDelta.x != 0 || rect.sizeDelta.y != 0))
            {
                line.Append(" size " + Numbers(rect.sizeDelta.x, rect.sizeDelta.y));
            }
            var text = o.GetComponent<Text>();
            if (text != null)
            {
                line.Append(" \"" + text.text + "\"");
            }
            var image = o.GetComponent<Image>();
            if (image != null)
            {
                line.Append(" image " + Picture(image.sprite, image.color));
            }
            var sprite = o.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                line.Append(" sprite " + Picture(sprite.sprite, sprite.color));
            }
            var slider = o.GetComponent<Slider>();
            if (slider != null)
            {
                line.Append(" slider " + Numbers(slider.value) + " of " + Numbers(slider.maxValue));
            }
            Console.WriteLine(line);
        }
    }

    private static string Picture(Sprite sprite, Color color)
    {
        var name = sprite == null ? "none" : sprite.name;
        // A sprite tinted plain opaque white is shown by its name alone.
        return color.r == 1 && color.g == 1 && color.b == 1 && color.a == 1 ? name : name + " colour " + Numbers(color.r, color.g, color.b, color.a);
    }

    private static string Numbers(params float[] values)
    {
        // Up to three decimals, with trailing zeros dropped: 0.75 gives 0.75, 2 gives 2, and a
        // pair gives (0, -4); a single value gets no parentheses.
        var text = string.Join(", ", values.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture)));
        return values.Length == 1 ? text : "(" + text + ")";
    }
}
