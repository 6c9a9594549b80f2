// Stand-in for Unity's Resources and Sprite. A prefab is a plain text file under Resources/
// beside the program: one object a line, indented two spaces a level, then its components by
// class name, "@x,y" for its local position, "#tag", "off" for an object that starts inactive,
// and "Component.Field=path" for a field that points to an object of the prefab.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect textureRect { get; set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// The prefab at path, not alive: it runs nothing until it is instantiated. Null when there
        /// is no such file.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject prefab;
            if (!prefabs.TryGetValue(path, out prefab))
            {
                // As in Unity, the name's case does not matter.
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
                string folder = Path.GetDirectoryName(file);
                file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(f, file, StringComparison.OrdinalIgnoreCase)) : null;
                prefab = file != null ? Read(File.ReadAllLines(file)) : null;
                prefabs[path] = prefab;
            }
            return prefab;
        }

        /// <summary>
        /// Art is not shipped: a sprite is a blank placeholder named after the last part of its path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite))
            {
                return new Sprite { name = path.Substring(path.LastIndexOf('/') + 1), textureRect = new Rect(0, 0, 20, 40) } as T;
            }
            return Load(path) as T;
        }

        private static GameObject Read(string[] lines)
        {
            List<GameObject> levels = new List<GameObject>();
            List<KeyValuePair<Component, string>> bindings = new List<KeyValuePair<Component, string>>();
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                int level = (line.Length - line.TrimStart(' ').Length) / 2;
                string[] words = line.Trim().Split(' ');
                GameObject go = new GameObject(words[0], false);
                if (level > 0)
                {
                    go.transform.SetParent(levels[level - 1].transform, false);
                }
                levels.RemoveRange(level, levels.Count - level);
                levels.Add(go);
                foreach (string word in words.Skip(1))
                {
                    if (word == "off")
                    {
                        go.SetActive(false);
                    }
                    else if (word.StartsWith("#"))
                    {
                        go.tag = word.Substring(1);
                    }
                    else if (word.StartsWith("@"))
                    {
                        float[] xy = word.Substring(1).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                        go.transform.localPosition = new Vector3(xy[0], xy[1], 0);
                    }
                    else if (word.Contains("="))
                    {
                        string component = word.Substring(0, word.IndexOf('.'));
                        bindings.Add(new KeyValuePair<Component, string>(go.components.First(c => c.GetType().Name == component), word.Substring(component.Length + 1)));
                    }
                    else
                    {
                        go.AddComponent(FindType(word));
                    }
                }
            }
            foreach (var binding in bindings)
            {
                string[] parts = binding.Value.Split('=');
                FieldInfo field = binding.Key.GetType().GetField(parts[0]);
                field.SetValue(binding.Key, levels[0].transform.Find(parts[1]).gameObject);
            }
            return levels[0];
        }

        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (type != null)
                {
                    return type;
                }
            }
            throw new InvalidDataException("No component class " + name);
        }
    }
}
