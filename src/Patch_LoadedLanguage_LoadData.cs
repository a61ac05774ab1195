using System.Linq;
using System.Diagnostics;
using HarmonyLib;
using Verse;

/// <summary>
/// Patches LoadedLanguage.LoadData to merge in a fallback language's data
/// after the active language has been loaded.
/// </summary>
[HarmonyPatch(typeof(LoadedLanguage), "LoadData")]
public static class Patch_LoadedLanguage_LoadData
{
    /// <summary>
    /// After LoadData completes, if this instance is the active language, merge missing entries from the configured fallback.
    /// </summary>
    /// <param name="__instance">LoadedLanguage instance being loaded.</param>
    private static void Postfix(LoadedLanguage __instance)
    {
        // мерджим только на загрузке акт. языка
        if (__instance != LanguageDatabase.activeLanguage)
            return;

        string fallbackFolder = SecondLanguageMod.Settings.fallbackFolder;
        // No fallback is set, or it is the active language itself, so there is nothing to merge.
        if (fallbackFolder == null || fallbackFolder == __instance.folderName)
            return;

        var fb = LanguageDatabase.AllLoadedLanguages
                     .FirstOrDefault(l => l.folderName == fallbackFolder);

        // No loaded language has the saved folder name, so nothing is merged.
        if (fb == null)
            return;


        Stopwatch stopwatch = Stopwatch.StartNew();

        // This re-enters this Postfix for fb, which returns at once because fb is not the active
        // language.
        fb.LoadData();

        MergeUtility.MergeInto(__instance, fb);

        stopwatch.Stop();
        // This total covers loading the fallback plus the merge. MergeInto logs the merge time
        // alone.
        Log.Message($"[SecondLanguage] Patch+Merge took {stopwatch.Elapsed.TotalMilliseconds:F0} ms ({stopwatch.Elapsed.TotalSeconds:F3}s)");
    }
}
