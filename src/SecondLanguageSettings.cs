/*
 * Holds the fallback language folder that the load patch merges from.
 */
using Verse;

public class SecondLanguageSettings : ModSettings
{
    // имя папки-языка
    public string fallbackFolder = "English";

    public override void ExposeData()
    {
        // Absent from saved settings on load, the value becomes English.
        Scribe_Values.Look(ref fallbackFolder, "fallbackFolder", "English");
    }
}
