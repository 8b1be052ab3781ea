// Stand-in for Unity's engine: Resources read from the folder Host.ResourcesPath, plus prefabs the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Loads assets: sprites from image files, text from .txt files, prefabs the host registered.
/// Paths take '/' or '\'.
/// </summary>
public static class Resources
{
    private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
    private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Host: what Load(path) returns.
    /// </summary>
    public static void Register(string path, Object prefab) => registered[Key(path)] = prefab;

    public static Object Load(string path) => registered.GetValueOrDefault(Key(path));

    /// <summary>
    /// A registered object of type T or, for TextAsset, the file &lt;path&gt;.txt; else null.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        string file = FullPath(path) + ".txt";
        if (Load(path) is T found)
        {
            return found;
        }
        return typeof(T) == typeof(TextAsset) && File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(path) } : null;
    }

    /// <summary>
    /// Sprites: one per file of the folder &lt;path&gt;/ in ordinal file-name order (dot files and
    /// .meta skipped), or the one file &lt;path&gt;.png, or none; each named after its file
    /// without extension.
    /// </summary>
    public static T[] LoadAll<T>(string path) where T : Object
    {
        string full = FullPath(path);
        if (Host.ResourcesPath == null || !typeof(T).IsAssignableFrom(typeof(Sprite)))
        {
            return Array.Empty<T>();
        }
        IEnumerable<string> files = Directory.Exists(full)
            ? Directory.GetFiles(full).Where(file => !Path.GetFileName(file).StartsWith('.') && !file.EndsWith(".meta")).OrderBy(Path.GetFileName, StringComparer.Ordinal)
            : File.Exists(full + ".png") ? new[] { full + ".png" } : Array.Empty<string>();
        return files.Select(file => (T)(Object)SpriteOf(file)).ToArray();
    }

    private static Sprite SpriteOf(string file)
    {
        if (!sprites.TryGetValue(file, out Sprite sprite))
        {
            sprites[file] = sprite = new Sprite { name = Path.GetFileNameWithoutExtension(file) };
        }
        return sprite;
    }

    private static string Key(string path) => path.Replace('\\', '/').Trim('/');
    private static string FullPath(string path) => Path.Combine(Key(path).Split('/').Prepend(Host.ResourcesPath ?? "").ToArray());

    internal static void Reset()
    {
        registered.Clear();
        sprites.Clear();
    }
}

/// <summary>
/// The text of a text file.
/// </summary>
public class TextAsset : Object
{
    public TextAsset(string text) => this.text = text;

    public string text { get; }
}
