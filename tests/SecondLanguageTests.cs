/*
 * Tests the second-language mod against the stubbed game. The static constructor points settings
 * at a temporary folder that holds a saved German fallback, then builds the mod once. Load
 * rebuilds the language list from the stub language folders, sets the active language and the
 * fallback, and calls LoadData on one language, which is where the mod's patch merges in the
 * fallback. The tests check the patch, the merged keyed strings, string files and def injections,
 * the settings page and saving.
 */
using HarmonyLib;
using UnityEngine;
using Verse;
using Xunit;

// One class, so the tests that share the game's statics never run in parallel.
public class SecondLanguageTests
{
    /// <summary>
    /// Built once, so every test shares this mod and its static Settings.
    /// </summary>
    static readonly SecondLanguageMod mod;
    static readonly string startFallback;

    static SecondLanguageTests()
    {
        // A fresh temporary folder keeps the tests away from any real Config folder, and the file
        // must be written before the mod is built so that construction reads it.
        Mod.ConfigFolder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(Mod.ConfigFolder, "SecondLanguageSettings.xml"),
            "<SecondLanguageSettings><fallbackFolder>German</fallbackFolder></SecondLanguageSettings>");
        mod = new SecondLanguageMod(new ModContentPack());
        // Recorded here because later tests overwrite the shared fallbackFolder.
        startFallback = SecondLanguageMod.Settings.fallbackFolder;
    }

    static LoadedLanguage Load(string active, string fallback, string loaded = null)
    {
        // Every call builds new LoadedLanguage objects, so their loaded flag starts false and
        // LoadData really runs again. Sorting gives the fixed order English, German, Russian that
        // the settings page test expects.
        LanguageDatabase.languages = Directory.GetDirectories(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/Languages"))
            .OrderBy(d => d).Select(d => new LoadedLanguage(d)).ToList();
        LanguageDatabase.activeLanguage = LanguageDatabase.languages.Find(l => l.folderName == active);
        SecondLanguageMod.Settings.fallbackFolder = fallback;
        // Defaults to the active language, but one theory case loads Russian while English is
        // active.
        var lang = LanguageDatabase.languages.Find(l => l.folderName == (loaded ?? active));
        lang.LoadData();
        return lang;
    }

    static string Injection(LoadedLanguage lang, Type defType, string key) =>
        lang.defInjections.Single(p => p.defType == defType).Injections.Single(i => i.Key == key).Value.injection;

    [Fact]
    public void StartReadsSavedSettingsAndPatchesLoadData()
    {
        Assert.Equal("German", startFallback);
        // The mod's constructor, run once in the static constructor, must already have installed
        // exactly one postfix on LoadData.
        var patches = Harmony.GetPatchInfo(AccessTools.Method(typeof(LoadedLanguage), "LoadData"));
        Assert.Equal("gardenia.secondlanguage", Assert.Single(patches.Postfixes).owner);
    }

    [Fact]
    public void KeyedGapsAreFilledFromFallback()
    {
        var keyed = Load("Russian", "English").keyedReplacements;
        Assert.Equal("Привет", keyed["Hello"].value);
        Assert.Equal("Bye", keyed["Bye"].value);
        Assert.Equal("Yes", keyed["Yes"].value);
        Assert.Equal("No", keyed["No"].value);
    }

    [Fact]
    public void StringFilesAndDefInjectionsFollowTheirRules()
    {
        var lang = Load("Russian", "English");
        Assert.Equal(new[] { "камень", "река" }, lang.stringFiles["Words"]);
        Assert.Equal(new[] { "Ann", "Bob" }, lang.stringFiles["Names/First"]);
        Assert.Equal("сталь", Injection(lang, typeof(ThingDef), "Steel.label"));
        Assert.Equal("wood", Injection(lang, typeof(ThingDef), "Wood.label"));
        Assert.Equal("", Injection(lang, typeof(ThingDef), "Gold.label"));
        Assert.Equal("jade", Injection(lang, typeof(ThingDef), "Jade.label"));
        Assert.Equal("sleeping.", Injection(lang, typeof(JobDef), "Sleep.reportString"));
    }

    [Theory]
    [InlineData("English", "German", "Russian")]
    [InlineData("Russian", null, null)]
    [InlineData("Russian", "Russian", null)]
    [InlineData("Russian", "Klingon", null)]
    public void NothingIsMergedWithoutAFallbackToTake(string active, string fallback, string loaded)
    {
        var lang = Load(active, fallback, loaded);
        Assert.False(lang.keyedReplacements.ContainsKey("No"));
        // A single package means nothing was merged in from another language, unlike the merged
        // Russian in the test above.
        Assert.Single(lang.defInjections);
    }

    [Fact]
    public void SettingsPageListsLanguagesAndAClickChoosesTheFallback()
    {
        Load("Russian", "English");
        var output = new StringWriter();
        Console.SetOut(output);
        // In the expected output the third row, Russian, is highlighted under this position, and
        // the click chooses it. English is still printed as chosen because each row prints before
        // the click changes the setting.
        Mouse.position = new Vector2(10f, 60f);
        Mouse.click = true;
        mod.DoSettingsWindowContents(new Rect(0f, 0f, 400f, 300f));
        Assert.Equal("Second Language", mod.SettingsCategory());
        Assert.Equal("Russian", SecondLanguageMod.Settings.fallbackFolder);
        Assert.Equal(new[] { "  (x) English (English)", "  ( ) German (Deutsch)", "> ( ) Russian (Русский)" },
            output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void SettingsAreKeptAndDefaultToEnglish()
    {
        SecondLanguageMod.Settings.fallbackFolder = "Russian";
        mod.WriteSettings();
        // A new Mod has no cached settings, so GetSettings reads the file that WriteSettings just
        // saved.
        Assert.Equal("Russian", new Mod(null).GetSettings<SecondLanguageSettings>().fallbackFolder);
        File.WriteAllText(Path.Combine(Mod.ConfigFolder, "SecondLanguageSettings.xml"), "<SecondLanguageSettings />");
        // The stub's Look returns its defaultValue when the element is missing, so English has to
        // come from the default the settings class passes.
        Assert.Equal("English", new Mod(null).GetSettings<SecondLanguageSettings>().fallbackFolder);
    }
}
