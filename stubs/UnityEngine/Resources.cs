// Stand-in of the Unity engine's Resources: files under the game's Resources folder, and prefabs written as XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>.xml and .txt give a TextAsset, .png a Sprite or Texture2D, .wav an AudioClip, .prefab a GameObject.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = Find(path);
            if (file == null)
                return null;
            var key = file + "|" + systemTypeInstance.Name;
            Object asset;
            if (cache.TryGetValue(key, out asset))
                return asset;
            var name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml":
                case ".txt":
                    asset = new TextAsset(File.ReadAllText(file)) { name = name };
                    break;
                case ".png":
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(file));
                    texture.name = name;
                    asset = systemTypeInstance == typeof(Sprite)
                        ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f))
                        : (Object)texture;
                    asset.name = name;
                    break;
                case ".wav":
                    // The file's contents are never read, so the clip holds only its name, while
                    // Unity's AudioClip carries the sound's data.
                    asset = new AudioClip { name = name };
                    break;
                case ".prefab":
                    asset = Prefab.Load(XDocument.Load(file).Root);
                    break;
            }
            if (asset != null && !systemTypeInstance.IsInstanceOfType(asset))
                return null;
            cache[key] = asset;
            return asset;
        }

        private static string Find(string path)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir))
                return null;
            var name = Path.GetFileName(path);
            // Only the first file in sorted order with that name is tried, whatever the asked
            // type: with a.png and a.txt a TextAsset request for "a" finds a.png and then gets
            // null at the type check, while Unity picks the asset of the asked type among those
            // sharing a name.
            return Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        /// <summary>
        /// A prefab: &lt;GameObject name position="x,y,z" rotation="z" scale="x,y,z" active="false"&gt; with child
        /// GameObject elements and components as elements named by their class, whose attributes set its
        /// public fields. A Sprite-typed attribute is a Resources path; a component-typed one the path of a
        /// child in the same prefab.
        /// </summary>
        private static class Prefab
        {
            internal static GameObject Load(XElement root)
            {
                var pending = new List<KeyValuePair<Component, XElement>>();
                var go = Build(root, null, pending);
                foreach (var item in pending)
                    foreach (var attribute in item.Value.Attributes())
                        Set(item.Key, attribute.Name.LocalName, attribute.Value, go.transform);
                return go;
            }

            private static GameObject Build(XElement e, Transform parent, List<KeyValuePair<Component, XElement>> pending)
            {
                var go = new GameObject((string)e.Attribute("name") ?? "GameObject", false);
                var t = go.transform;
                if (parent != null)
                {
                    t._parent = parent;
                    parent.children.Add(t);
                }
                if (e.Attribute("position") != null)
                    t.localPosition = Vector(e.Attribute("position").Value);
                if (e.Attribute("rotation") != null)
                    t.localRotation = Quaternion.Euler(0, 0, Float(e.Attribute("rotation").Value));
                if (e.Attribute("scale") != null)
                    t.localScale = Vector(e.Attribute("scale").Value);
                if (e.Attribute("active") != null)
                    go._activeSelf = bool.Parse(e.Attribute("active").Value);
                if (e.Attribute("layer") != null)
                    go.layer = int.Parse(e.Attribute("layer").Value);
                foreach (var child in e.Elements())
                {
                    if (child.Name.LocalName == "GameObject")
                        Build(child, t, pending);
                    else
                        pending.Add(new KeyValuePair<Component, XElement>(go.AddComponent(ComponentType(child.Name.LocalName)), child));
                }
                return go;
            }

            private static Type ComponentType(string name)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name))
                    .FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
                if (type == null)
                    throw new UnityException("Unknown component in prefab: " + name);
                return type;
            }

            private static void Set(Component c, string member, string text, Transform root)
            {
                var field = c.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance);
                var property = field == null ? c.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance) : null;
                var type = field != null ? field.FieldType : property != null ? property.PropertyType : null;
                if (type == null)
                    throw new UnityException("No field " + member + " on " + c.GetType().Name);
                object value;
                if (type == typeof(string))
                    value = text;
                else if (type.IsEnum)
                    value = Enum.Parse(type, text);
                else if (type == typeof(Vector3))
                    value = Vector(text);
                else if (type == typeof(Vector2))
                    value = (Vector2)Vector(text);
                else if (type == typeof(Color))
                {
                    var p = text.Split(',').Select(Float).ToArray();
                    value = new Color(p[0], p[1], p[2], p.Length > 3 ? p[3] : 1);
                }
                else if (type == typeof(GameObject))
                    value = root.Find(text).gameObject;
                else if (typeof(Component).IsAssignableFrom(type))
                    value = root.Find(text).GetComponent(type);
                else if (typeof(Object).IsAssignableFrom(type))
                    value = Resources.Load(text, type);
                else
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                if (field != null)
                    field.SetValue(c, value);
                else
                    property.SetValue(c, value);
            }

            private static float Float(string s)
            {
                return float.Parse(s, CultureInfo.InvariantCulture);
            }

            private static Vector3 Vector(string s)
            {
                var p = s.Split(',').Select(Float).ToArray();
                return new Vector3(p[0], p[1], p.Length > 2 ? p[2] : 0);
            }
        }
    }
}
