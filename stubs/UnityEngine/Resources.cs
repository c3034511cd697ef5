// Stand-in for UnityEngine.Resources and the asset kinds it loads (AudioClip, Material, Font,
// TextAsset): blank assets, except the text files that the game ships beside the build. Part of a
// plain engine stand-in that draws nothing and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path. The game's art and sound are not here, so the kind of asset comes from
    /// the path's first folder: "Sounds/" and "Music/" give a blank AudioClip, "Materials/" a blank
    /// Material, "fonts/" a blank Font (but a font's "Fontdata" is a prefab: a GameObject),
    /// "Languages/" the TextAsset read from Assets/Resources beside the build (null when there is no
    /// such file, as in Unity), and any other path, such as "Prefabs/", a blank GameObject prefab
    /// named after the last part of the path, with the children its text file there lists. The same
    /// path gives the same asset every time.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (!_loaded.TryGetValue(path, out Object asset))
            {
                asset = Create(path);
                _loaded[path] = asset;
            }
            return asset;
        }

        private static Object Create(string path)
        {
            string[] parts = path.Split('/');
            string folder = parts.Length > 1 ? parts[0].ToLowerInvariant() : string.Empty;
            string name = parts[parts.Length - 1];
            Object asset;
            switch (folder)
            {
                case "sounds":
                case "music":
                    asset = new AudioClip();
                    break;
                case "materials":
                    asset = new Material();
                    break;
                case "fonts":
                    asset = name == "Fontdata" ? GameObject.Asset(name) : new Font();
                    break;
                case "languages":
                    asset = LoadText(path);
                    break;
                default:
                    asset = Prefab(name, LoadText(path));
                    break;
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }

        /// <summary>
        /// A blank prefab with the blank children that its file under Assets/Resources lists, if there
        /// is one: a name a line, and a line indented further than the one above is its child.
        /// </summary>
        private static GameObject Prefab(string name, TextAsset children)
        {
            GameObject prefab = GameObject.Asset(name);
            var parents = new List<(int Indent, Transform Transform)> { (-1, prefab.transform) };
            foreach (string line in children?.text.Split('\n').Where(l => l.Trim().Length > 0) ?? Enumerable.Empty<string>())
            {
                int indent = line.Length - line.TrimStart().Length;
                parents.RemoveAll(p => p.Indent >= indent);
                GameObject child = GameObject.Asset(line.Trim());
                child.transform.SetLocalParent(parents[parents.Count - 1].Transform);
                parents.Add((indent, child.transform));
            }
            return prefab;
        }

        /// <summary>
        /// The first file in the path's folder under Assets/Resources whose name without extension
        /// is the path's last part.
        /// </summary>
        private static TextAsset LoadText(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string found = Directory.GetFiles(folder).OrderBy(x => x, StringComparer.Ordinal)
                .FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == Path.GetFileName(file));
            return found == null ? null : new TextAsset(File.ReadAllText(found));
        }
    }

    /// <summary>
    /// A sound; every clip is blank and of one fixed length.
    /// </summary>
    public class AudioClip : Object
    {
        public float length
        {
            get { return 30f; }
        }
    }

    /// <summary>
    /// A surface look; the game sets its colour.
    /// </summary>
    public class Material : Object
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// A font; blank.
    /// </summary>
    public class Font : Object
    {
    }

    /// <summary>
    /// A text file's contents.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
