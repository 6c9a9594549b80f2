// Stand-in for the Unity host (the player): puts the program's start object in a scene, runs a
// frame, then reads one command a line from standard input and runs one frame after each.
//   click PATH        invokes the Button at PATH
//   type PATH TEXT    sets the InputField at PATH
//   keydown KEY       a key pressed (KeyCode name), seen in the next frame
//   keyup KEY         a key released
//   wait SECONDS      runs frames until that much game time has passed
//   show              prints the active objects
//   quit              ends; so do the end of input and Application.Quit
// PATH is a path of names from a root object; name[n] picks the n-th of same-named siblings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    const float FrameTime = 0.02f;

    public static void Main()
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        new GameObject("GameStart").AddComponent<GameStart>();
        SceneHost.Frame(FrameTime);
        Stream input = Console.OpenStandardInput();
        string line;
        while (!Application.isQuitting && (line = ReadLine(input)) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            if (words[0] == "quit")
            {
                break;
            }
            if (words[0] == "wait")
            {
                for (float t = 0; t < float.Parse(words[1], CultureInfo.InvariantCulture) - FrameTime / 2; t += FrameTime)
                {
                    SceneHost.Frame(FrameTime);
                }
                continue;
            }
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            SceneHost.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Reads a byte at a time, so that a file dialog can take the line after this one.
    /// </summary>
    static string ReadLine(Stream input)
    {
        List<byte> bytes = new List<byte>();
        int b;
        while ((b = input.ReadByte()) != -1 && b != '\n')
        {
            bytes.Add((byte)b);
        }
        if (b == -1 && bytes.Count == 0)
        {
            return null;
        }
        return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "click":
                Find(words[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "type":
                Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                break;
            case "keydown":
            case "keyup":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), words[0] == "keydown");
                break;
            case "show":
                foreach (GameObject root in SceneHost.Roots)
                {
                    Show(root.transform, 0);
                }
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static Transform Find(string path)
    {
        IEnumerable<Transform> level = SceneHost.Roots.Select(o => o.transform);
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            if (part.EndsWith("]"))
            {
                name = part.Substring(0, part.LastIndexOf('['));
                index = int.Parse(part.Substring(name.Length + 1, part.Length - name.Length - 2));
            }
            found = level.Where(t => t.name == name).ElementAtOrDefault(index);
            if (found == null)
            {
                throw new ArgumentException("no object " + path);
            }
            level = found.Cast<Transform>();
        }
        if (!found.gameObject.activeInHierarchy)
        {
            throw new ArgumentException("not active: " + path);
        }
        return found;
    }

    static void Show(Transform transform, int depth)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        StringBuilder line = new StringBuilder(new string(' ', depth * 2) + transform.name);
        line.Append(" @" + Number(transform.localPosition.x) + "," + Number(transform.localPosition.y));
        Text text = transform.GetComponent<Text>();
        InputField field = transform.GetComponent<InputField>();
        string value = text != null ? text.text : field != null ? field.text : string.Empty;
        if (value != string.Empty)
        {
            line.Append(" \"" + value + "\"");
        }
        Image image = transform.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            line.Append(" sprite=" + image.sprite.name);
        }
        if (image != null && !image.color.Equals(Color.white))
        {
            Color c = image.color;
            line.Append(" color=" + Number(c.r) + "," + Number(c.g) + "," + Number(c.b) + "," + Number(c.a));
        }
        Console.WriteLine(line);
        foreach (Transform child in transform)
        {
            Show(child, depth + 1);
        }
    }

    static string Number(float value)
    {
        return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
    }
}
