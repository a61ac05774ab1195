using System.Linq;
using HarmonyLib;
using Verse;
using UnityEngine;

/// <summary>
/// Mod settings page initialization and UI.
/// </summary>
public class SecondLanguageMod : Mod
{
    /// <summary>
    /// Static access to loaded settings.
    /// </summary>
    public static SecondLanguageSettings Settings { get; private set; }

    private Vector2 scrollPosition;

    /// <summary>
    /// Constructor; registers the Harmony patches.
    /// </summary>
    /// <param name="pack">ModContentPack.</param>
    public SecondLanguageMod(ModContentPack pack) : base(pack)
    {
        // Settings must be assigned before PatchAll, because the Postfix reads them whenever a
        // language loads.
        Settings = GetSettings<SecondLanguageSettings>();
        var harmony = new Harmony("gardenia.secondlanguage");
        harmony.PatchAll();
    }

    /// <summary>
    /// Settings category name in Options.
    /// </summary>
    /// <returns>Category label.</returns>
    public override string SettingsCategory() => "Second Language";

    /// <summary>
    /// Renders radio buttons for available language folders with proper scrolling.
    /// </summary>
    /// <param name="inRect">Rectangle area for settings window.</param>
    public override void DoSettingsWindowContents(Rect inRect)
    {
        // Calculate total height of all buttons
        float lineHeight = Text.LineHeight + 4f;
        int languageCount = LanguageDatabase.AllLoadedLanguages.Count();
        // Each row takes LineHeight plus a 4px gap. For example, 10 languages with LineHeight 22
        // give 10 × 26 = 260.
        float totalHeight = languageCount * lineHeight;
        // The 16px are taken off the width to leave room for the vertical scrollbar.
        Rect viewRect = new Rect(0f, 0f, inRect.width - 16f, totalHeight);

        // Begin scrollable area
        Widgets.BeginScrollView(inRect, ref this.scrollPosition, viewRect);

        float y = 0f;
        foreach (var lang in LanguageDatabase.AllLoadedLanguages)
        {
            // The row is only LineHeight tall, so the extra 4px leaves a gap below it.
            Rect rect = new Rect(viewRect.x, y, viewRect.width, Text.LineHeight);
            if (Mouse.IsOver(rect))
                Widgets.DrawHighlight(rect);

            // Only the row matching the stored folder shows as selected. Clicking a row replaces
            // the setting, so exactly one language is chosen at a time.
            bool isSelected = Settings.fallbackFolder == lang.folderName;
            if (Widgets.RadioButtonLabeled(rect, $"{lang.folderName} ({lang.FriendlyNameNative})", isSelected))
            {
                Settings.fallbackFolder = lang.folderName;
            }
            y += lineHeight;
        }

        // End scrollable area
        Widgets.EndScrollView();
    }
}
