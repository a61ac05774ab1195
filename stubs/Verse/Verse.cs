// Stand-in for the game's code (namespace Verse), which is not on these machines: only the members
// that src/ calls, and what example/ needs to play the game's part. Not the game's own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Verse
{
    /// <summary>
    /// Imitates the game's mod, settings, text and language classes on plain files and the console.
    /// Settings go through Scribe_Values, whose static node and saving flag Pass sets before each
    /// ExposeData call, so Look reads or writes one XML element per label. Each LoadedLanguage
    /// object reads its folder only once, on the first LoadData call. Widgets print each radio row
    /// to the console. The mouse is a position shifted by the offset that BeginScrollView sets and
    /// EndScrollView clears, and a click is used up by the first row it falls on.
    /// </summary>
    public class ModContentPack { }

    public class Mod
    {
        /// <summary>Folder of the settings files; tests may point it elsewhere.</summary>
        public static string ConfigFolder = "Config";

        private ModSettings settings;

        public Mod(ModContentPack content) { }

        private static string SettingsFile(Type type) => Path.Combine(ConfigFolder, type.Name + ".xml");

        public T GetSettings<T>() where T : ModSettings, new()
        {
            if (settings == null)
            {
                settings = new T();
                if (File.Exists(SettingsFile(typeof(T))))
                    Scribe_Values.Pass(settings, XElement.Load(SettingsFile(typeof(T))), false);
            }
            return (T)settings;
        }

        /// <summary>The game calls this when the settings window closes.</summary>
        public void WriteSettings()
        {
            var root = new XElement(settings.GetType().Name);
            Scribe_Values.Pass(settings, root, true);
            Directory.CreateDirectory(ConfigFolder);
            root.Save(SettingsFile(settings.GetType()));
        }

        public virtual string SettingsCategory() => "";

        public virtual void DoSettingsWindowContents(Rect inRect) { }
    }

    public abstract class ModSettings
    {
        public virtual void ExposeData() { }
    }

    public static class Scribe_Values
    {
        private static XElement node;
        private static bool saving;

        internal static void Pass(ModSettings settings, XElement root, bool save)
        {
            node = root;
            saving = save;
            settings.ExposeData();
        }

        public static void Look<T>(ref T value, string label, T defaultValue = default)
        {
            if (saving)
                node.Add(new XElement(label, value));
            else
                value = node.Element(label) is XElement e ? (T)Convert.ChangeType(e.Value, typeof(T)) : defaultValue;
        }
    }

    public static class Log
    {
        public static void Message(string text) => Console.WriteLine(text);
    }

    public static class GenText
    {
        public static bool NullOrEmpty(this string s) => string.IsNullOrEmpty(s);
    }

    public static class Text
    {
        public static float LineHeight => 22f;
    }

    /// <summary>The renderer is not rebuilt: a row is printed, and the mouse is a position the host sets.</summary>
    public static class Mouse
    {
        public static Vector2 position;
        public static bool click;
        internal static Vector2 offset;

        public static bool IsOver(Rect r)
        {
            float x = position.x - offset.x, y = position.y - offset.y;
            return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
        }
    }

    public static class Widgets
    {
        private static bool highlight;

        public static void BeginScrollView(Rect outRect, ref Vector2 scrollPosition, Rect viewRect) =>
            Mouse.offset = new Vector2(outRect.x - scrollPosition.x, outRect.y - scrollPosition.y);

        public static void EndScrollView() => Mouse.offset = default;

        /// <summary>
        /// Only marks the next printed row with a leading &gt;, where the game draws a highlight
        /// over the rect.
        /// </summary>
        public static void DrawHighlight(Rect rect) => highlight = true;

        public static bool RadioButtonLabeled(Rect rect, string label, bool chosen)
        {
            Console.WriteLine($"{(highlight ? ">" : " ")} ({(chosen ? "x" : " ")}) {label}");
            highlight = false;
            bool clicked = Mouse.click && Mouse.IsOver(rect);
            Mouse.click &= !clicked;
            return clicked;
        }
    }

    public static class LanguageDatabase
    {
        public static LoadedLanguage activeLanguage;
        public static List<LoadedLanguage> languages = new List<LoadedLanguage>();

        public static IEnumerable<LoadedLanguage> AllLoadedLanguages => languages;
    }

    public class ThingDef { }

    public class JobDef { }

    public class DefInjectionPackage
    {
        public class DefInjection
        {
            public string injection;
            public bool isPlaceholder;
        }

        public Type defType;
        private Dictionary<string, DefInjection> injections = new Dictionary<string, DefInjection>();

        public DefInjectionPackage(Type defType) { this.defType = defType; }

        public IEnumerable<KeyValuePair<string, DefInjection>> Injections => injections;

        internal void Load(string folder)
        {
            foreach (var e in LoadedLanguage.Entries(folder))
                injections[e.Name.LocalName] = new DefInjection { injection = e.Value, isPlaceholder = e.Value == "TODO" };
        }
    }

    /// <summary>A language folder: Keyed/*.xml, Strings/**/*.txt, DefInjected/DefType/*.xml, LanguageInfo.xml.</summary>
    public class LoadedLanguage
    {
        public class KeyedReplacement
        {
            public string value;
            public bool isPlaceholder;
        }

        public string folderName;
        public string FriendlyNameNative;
        public Dictionary<string, KeyedReplacement> keyedReplacements = new Dictionary<string, KeyedReplacement>();
        public Dictionary<string, List<string>> stringFiles = new Dictionary<string, List<string>>();
        public List<DefInjectionPackage> defInjections = new List<DefInjectionPackage>();
        private readonly string folder;
        private bool loaded;

        public LoadedLanguage(string folder)
        {
            this.folder = folder;
            folderName = Path.GetFileName(folder);
            string info = Path.Combine(folder, "LanguageInfo.xml");
            FriendlyNameNative = (File.Exists(info) ? XElement.Load(info).Element("friendlyNameNative")?.Value : null) ?? folderName;
        }

        internal static IEnumerable<XElement> Entries(string folder) =>
            Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml").SelectMany(f => XElement.Load(f).Elements()) : Enumerable.Empty<XElement>();

        public void LoadData()
        {
            if (loaded)
                return;
            loaded = true;
            foreach (var e in Entries(Path.Combine(folder, "Keyed")))
                keyedReplacements[e.Name.LocalName] = new KeyedReplacement { value = e.Value, isPlaceholder = e.Value == "TODO" };
            string strings = Path.Combine(folder, "Strings");
            if (Directory.Exists(strings))
                foreach (var f in Directory.GetFiles(strings, "*.txt", SearchOption.AllDirectories))
                    stringFiles[Path.ChangeExtension(f.Substring(strings.Length + 1), null)] = File.ReadAllLines(f).ToList();
            string defs = Path.Combine(folder, "DefInjected");
            if (Directory.Exists(defs))
                foreach (var d in Directory.GetDirectories(defs))
                {
                    var pack = new DefInjectionPackage(typeof(LoadedLanguage).Assembly.GetType("Verse." + Path.GetFileName(d)));
                    pack.Load(d);
                    defInjections.Add(pack);
                }
        }
    }
}
