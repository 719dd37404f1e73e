/*
 * Checks localized text. Every key that the scene, the stages, the achievements and the levels ask
 * for must have a non-empty value in both Polish and English. It also checks that a tutorial name
 * is filled in, and that a chosen language changes the shown text and comes back on a later start
 * from the same folder. Each test starts the game through PlayerProgressTests.StartGame in a new
 * temporary folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    static T[] All<T>()
    {
        // Collects every component of type T from the objects that EngineHost lists for the loaded
        // scene.
        return EngineHost.SceneObjects().SelectMany(o => o.GetComponents<T>()).ToArray();
    }

    static string Prompt()
    {
        // Reads the Text on the start screen's startText object, which is the tap-to-start prompt.
        return Object.FindObjectOfType<StartScreen>().startText.GetComponent<Text>().text;
    }

    [Fact]
    public void EveryKeyOfTheSceneTheStagesAndTheAchievementsIsInBothLanguages()
    {
        ApplicationModel model = PlayerProgressTests.StartGame(Directory.CreateTempSubdirectory().FullName);
        // Localization components with an empty key are left out, because they ask for no text.
        List<string> keys = All<Localization>().Select(l => l.key).Where(k => !string.IsNullOrEmpty(k)).ToList();
        keys.AddRange(model.stagesNames);
        keys.Add("GAME_TUTORIAL_NAME");
        Achievement[] achievements = All<Achievement>();
        // Fixing the count at 25 makes a missing achievement fail here instead of quietly dropping
        // its two keys.
        Assert.Equal(25, achievements.Length);
        foreach (Achievement achievement in achievements)
        {
            // The key is the base plus the type's value plus one. For example, a type with value 0
            // gives its base followed by "1".
            keys.Add(achievement.nameKeyBase + ((int)achievement.achievementType + 1));
            keys.Add(achievement.descriptionKeyBase + ((int)achievement.achievementType + 1));
        }
        model.LevelSelected(1);
        // The loop steps the model's own currentStage, because GetLevelsCountOfCurrentStage reads
        // it. Stage 2, level 3 adds GAME_LEVEL_NAME_2_3.
        for (model.currentStage = 1; model.currentStage <= model.stagesCount; model.currentStage++)
        {
            for (int level = 1; level <= model.GetLevelsCountOfCurrentStage(); level++)
            {
                keys.Add("GAME_LEVEL_NAME_" + model.currentStage + "_" + level);
            }
        }

        foreach (string language in new[] { "pl-PL", "en-US" })
        {
            LanguageManager.Instance.ChangeLanguage(language);
            // The keys with no text are joined and compared with "", so a failure lists every
            // missing key at once.
            Assert.Equal("", string.Join(" ", keys.Where(k => string.IsNullOrEmpty(LanguageManager.Instance.GetTextValue(k)))));
        }
    }

    [Fact]
    public void ATutorialNameIsFilledWithItsNumberAndCount()
    {
        ApplicationModel model = PlayerProgressTests.StartGame(Directory.CreateTempSubdirectory().FullName);
        model.gameCanvas.gameObject.SetActive(true);
        LevelNameScript levelName = All<LevelNameScript>().Single();
        levelName.SetLevelName(1, true, 2, 3);
        // The tutorial flag makes SetLevelName use the tutorial format, filled in with 2 and 3.
        Assert.Equal("Tutorial 2 of 3", levelName.texts[0].GetComponent<Text>().text);
    }

    [Fact]
    public void ChoosingPolishChangesTheShownTextsAndIsKeptForTheNextStart()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        PlayerProgressTests.StartGame(dir);
        Assert.Equal("Tap to start", Prompt());

        Object.FindObjectOfType<LocalizationManager>().ChangeLanguage("pl-PL");
        Assert.Equal("Dotknij, aby zacząć", Prompt());

        // Only the stored choice can bring Polish back after this.
        LanguageManager.Instance.ChangeLanguage("en-US");
        PlayerProgressTests.StartGame(dir);
        Assert.Equal("Dotknij, aby zacząć", Prompt());
        // LanguageManager.Instance outlives the test, so it is set back to English for whatever
        // runs next.
        LanguageManager.Instance.ChangeLanguage("en-US");
    }
}
