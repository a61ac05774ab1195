// Plays the game's part: loads the language folders, starts the mod, loads the active language,
// then opens the settings page. Usage: example LANGUAGES_FOLDER ACTIVE [CLICK_Y]
using UnityEngine;
using Verse;

foreach (string dir in Directory.GetDirectories(args[0]).OrderBy(d => d))
    LanguageDatabase.languages.Add(new LoadedLanguage(dir));
var active = LanguageDatabase.activeLanguage = LanguageDatabase.languages.First(l => l.folderName == args[1]);
var mod = new SecondLanguageMod(new ModContentPack());

active.LoadData();
string Todo(bool placeholder) => placeholder ? " (placeholder)" : "";
foreach (var k in active.keyedReplacements)
    Console.WriteLine($"Keyed {k.Key}: {k.Value.value}{Todo(k.Value.isPlaceholder)}");
foreach (var s in active.stringFiles)
    Console.WriteLine($"Strings {s.Key}: {string.Join(", ", s.Value)}");
foreach (var p in active.defInjections)
    foreach (var i in p.Injections)
        Console.WriteLine($"{p.defType.Name} {i.Key}: {i.Value.injection}{Todo(i.Value.isPlaceholder)}");

Console.WriteLine($"Settings: {mod.SettingsCategory()}");
var window = new Rect(0f, 0f, 400f, 300f);
Mouse.position = new Vector2(10f, args.Length > 2 ? float.Parse(args[2]) : -1f);
Mouse.click = args.Length > 2;
mod.DoSettingsWindowContents(window);
Console.WriteLine("After the click:");
mod.DoSettingsWindowContents(window);
mod.WriteSettings();
