using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using HarmonyLib;
using Verse;

/// <summary>
/// Utility for merging a fallback LoadedLanguage into the active LoadedLanguage.
/// </summary>
public static class MergeUtility
{
    /// <summary>
    /// Gives read and write access to each package's "injections" dictionary, so a new package can
    /// have its dictionary replaced below.
    /// </summary>
    private static readonly AccessTools.FieldRef<DefInjectionPackage, Dictionary<string, DefInjectionPackage.DefInjection>> injectionsRef =
        AccessTools.FieldRefAccess<DefInjectionPackage, Dictionary<string, DefInjectionPackage.DefInjection>>("injections");
 
    /// <summary>
    /// Merges entries from fallback into active:
    /// - keyedReplacements
    /// - stringFiles
    /// - defInjections
    /// Preserves existing translations.
    /// </summary>
    public static void MergeInto(LoadedLanguage active, LoadedLanguage fallback)
    {
        // перемерим сколько заняло загрузка второго языка
        Stopwatch stopwatch = Stopwatch.StartNew();

        MergeKeyed(active, fallback);
        MergeStringFiles(active, fallback);
        MergeDefInjections(active, fallback);

        stopwatch.Stop();
        Log.Message($"[SecondLanguage] MergeUtility.MergeInto finished in {stopwatch.Elapsed.TotalMilliseconds:F0} ms ({stopwatch.Elapsed.TotalSeconds:F3}s)");
    }

    private static void MergeKeyed(LoadedLanguage a, LoadedLanguage b)
    {
        // Unless we have a *translated* keyed reference for this key, just set it, which
        // overwrites an existing placeholder. That's easier than copying in every key.
        foreach (KeyValuePair<string, LoadedLanguage.KeyedReplacement> item in b.keyedReplacements)
        {
            // Take the fallback entry when the key is missing, is a placeholder, or has a null or
            // empty value. When the key is missing, the || short-circuits, so the empty default is
            // never read.
            if (!(a.keyedReplacements.TryGetValue(item.Key, out var value) && !value.isPlaceholder) || value.value.NullOrEmpty())
            {
                a.keyedReplacements[item.Key] = item.Value;
            }
        }
    }

    private static void MergeStringFiles(LoadedLanguage a, LoadedLanguage b)
    {
        // only files missing in the active language are added
        foreach (KeyValuePair<string, List<string>> stringFile in b.stringFiles)
        {
            // Existing active files are never replaced. An added entry shares the fallback's List
            // object rather than a copy.
            if (!a.stringFiles.ContainsKey(stringFile.Key))
                a.stringFiles[stringFile.Key] = stringFile.Value;
        }
    }

    private static void MergeDefInjections(LoadedLanguage a, LoadedLanguage b)
    {
        // Двигаемся по всем дефинжекшнам из фоллбэк-языка
        foreach (DefInjectionPackage packB in b.defInjections)
        {
            // Вытягиваем словарь этого пакета через рефлексию (инжекшн = деф+ключ)
            var injB = injectionsRef(packB);

            // 1) Найти в активном пакете
            DefInjectionPackage packA =
                a.defInjections.FirstOrDefault(p => p.defType == packB.defType);

            // 2) Если отсутствует, создать пакет и клонировать в него словарь
            if (packA == null)
            {
                // A defType the active language has no package for gets a new package holding
                // every fallback injection. The dictionary is new, but the injection objects are
                // shared.
                packA = new DefInjectionPackage(packB.defType);
                injectionsRef(packA) =
                    new Dictionary<string, DefInjectionPackage.DefInjection>(injB);
                a.defInjections.Add(packA);
                continue;
            }

            // 3) Если ключ фоллбэк-языка отсутствует в активном, добавить
            var injA = injectionsRef(packA);
            foreach (var kv in injB)
            {
                // Unlike keyed entries, an existing non-placeholder injection is kept even if its
                // text is empty.
                if (!injA.TryGetValue(kv.Key, out var existing)
                    || existing.isPlaceholder)   // ← Если в активном оно отсутствует/placeholder - дополнить
                {
                    injA[kv.Key] = kv.Value;
                }
            }
        }
    }
}
