// Stand-in for the Unity engine: Resources reads Assets/Resources (plain-text prefabs, WAV clips, images).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources"); } }

        /// <summary>Reads Assets/Resources/path.* once, then serves it from memory.</summary>
        public static Object Load(string path)
        {
            if (s_cache.TryGetValue(path, out Object cached)) return cached;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path));
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                : null;
            Object loaded = file == null ? null : LoadFile(file);
            if (loaded != null) loaded.name = Path.GetFileName(path);
            return s_cache[path] = loaded;
        }

        /// <summary>
        /// The first file of that name in ordinal order is taken and cast, so a same-named file of
        /// another type gives null, unlike Unity, which picks the asset of type T among assets that
        /// share the name.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>The folder's files in name order.</summary>
        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(folder + "/" + Path.GetFileNameWithoutExtension(f))).OfType<T>().ToArray();
        }

        static Object LoadFile(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab": return Prefab.Parse(File.ReadAllLines(file));
                case ".wav": return new AudioClip { length = WavLength(File.ReadAllBytes(file)) };
                case ".png": return new Sprite();
                default: return null;
            }
        }

        /// <summary>The data chunk's size over the format chunk's byte rate.</summary>
        static float WavLength(byte[] wav)
        {
            int byteRate = 0, dataSize = 0;
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, at, 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(wav, at + 16);
                if (id == "data") dataSize = BitConverter.ToInt32(wav, at + 4);
            }
            return byteRate == 0 ? 0 : (float)dataSize / byteRate;
        }
    }

    /// <summary>
    /// A prefab file: a line without indent names an object by its path in the prefab, with
    /// optional tag=, layer=, active=false, position=x,y,z and scale=x,y,z; an indented line adds a
    /// component (engine types by short name, scripts by full name) with field=value pairs:
    /// numbers, true/false, vectors, quoted text, @Path for an object, @Path:Type for a component.
    /// </summary>
    static class Prefab
    {
        static readonly Regex s_token = new Regex("\\S+?=\"(?:[^\"\\\\]|\\\\.)*\"|\\S+");

        internal static GameObject Parse(string[] lines)
        {
            var objects = new Dictionary<string, GameObject>();
            var pending = new List<KeyValuePair<Component, string[]>>();
            GameObject current = null, root = null;
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                string[] tokens = s_token.Matches(line).Select(m => m.Value).ToArray();
                if (!char.IsWhiteSpace(line[0]))
                {
                    string path = tokens[0];
                    int slash = path.LastIndexOf('/');
                    current = new GameObject(path.Substring(slash + 1), false);
                    if (slash >= 0)
                    {
                        current.transform.parentTransform = objects[path.Substring(0, slash)].transform;
                        current.transform.parentTransform.children.Add(current.transform);
                    }
                    objects[path] = current;
                    root = root ?? current;
                    foreach (string token in tokens.Skip(1))
                    {
                        string key = token.Split('=')[0], value = token.Substring(key.Length + 1);
                        if (key == "tag") current.tag = value;
                        else if (key == "layer") current.layer = int.Parse(value);
                        else if (key == "active") current.activeSelf = bool.Parse(value);
                        else if (key == "position") current.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), objects);
                        else if (key == "scale") current.transform.localScale = (Vector3)Convert(value, typeof(Vector3), objects);
                        else throw new FormatException("Unknown object setting " + key);
                    }
                }
                else
                {
                    Component c = current.AddComponent(FindType(tokens[0]));
                    pending.Add(new KeyValuePair<Component, string[]>(c, tokens.Skip(1).ToArray()));
                }
            }
            foreach (var entry in pending)
                foreach (string token in entry.Value)
                {
                    string key = token.Split('=')[0], value = token.Substring(key.Length + 1);
                    Type type = entry.Key.GetType();
                    FieldInfo field = type.GetField(key, BindingFlags.Instance | BindingFlags.Public);
                    PropertyInfo property = field == null ? type.GetProperty(key) : null;
                    if (field == null && property == null) throw new FormatException(type.Name + " has no field " + key);
                    object converted = Convert(value, field != null ? field.FieldType : property.PropertyType, objects);
                    if (field != null) field.SetValue(entry.Key, converted);
                    else property.SetValue(entry.Key, converted);
                }
            return root;
        }

        internal static Type FindType(string name)
        {
            if (!name.Contains('.')) return typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object).Assembly.GetType("UnityEngine.UI." + name);
            return Type.GetType(name + ", Assembly-CSharp")
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                ?? throw new TypeLoadException("No type " + name);
        }

        static object Convert(string value, Type type, Dictionary<string, GameObject> objects)
        {
            if (value.StartsWith("@"))
            {
                string[] parts = value.Substring(1).Split(':');
                GameObject go = objects[parts[0]];
                if (parts.Length > 1) return go.GetComponent(FindType(parts[1]));
                return typeof(Component).IsAssignableFrom(type) ? (object)go.GetComponent(type) : go;
            }
            if (value.StartsWith("\"")) return Regex.Unescape(value.Substring(1, value.Length - 2));
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            float[] n = value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n[3]);
            return System.Convert.ChangeType(n[0], type, CultureInfo.InvariantCulture);
        }
    }
}
