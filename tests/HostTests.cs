/*
 * Drives the game through Screen with text commands (wait seconds, click an object by its slash
 * path, pick a list item) and checks the scene and sound lines that Run returns and the listing
 * that Show gives. Each test disposes its Screen through a using block; the main-menu tests first
 * wait 5.1 seconds to pass the splash, and InGame starts on the game screen. Helpers read values
 * the listing lacks straight from Host.Roots.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void SplashFadesInAndOutThenOpensMainMenu()
    {
        using (Screen screen = new Screen())
        {
            // The waits add up to 2.5, 4.8 and 5.1 seconds: near opaque at 2.5, fading but still
            // on screen at 4.8, main menu loaded by 5.1.
            UISprite splash = Root("Splash").GetComponent<UISprite>();
            Assert.Equal(0f, splash.color.a);
            screen.Run("wait 2.5");
            float peak = splash.color.a;
            Assert.True(peak > 0.9f);
            Assert.DoesNotContain("-- scene:", screen.Run("wait 2.3"));
            Assert.True(splash.color.a < peak);

            Assert.Contains("-- scene: mainMenu --", screen.Run("wait 0.3"));
        }
    }

    [Fact]
    public void NewGameAsksForConfirmationFirst()
    {
        using (Screen screen = new Screen())
        {
            screen.Run("wait 5.1", "click MainMenu/NewGame");
            // Show gives the popup its (Clone) suffix; the click paths leave it out.
            Assert.Contains("GenericConfirmPopupTrue(Clone)/title: \"Warning!\"", screen.Show());

            // Cancel closes the popup without loading a scene; only OK leads on to Scenarios.
            Assert.DoesNotContain("-- scene:", screen.Run("click GenericConfirmPopupTrue/Cancel"));
            string shown = screen.Show();
            Assert.DoesNotContain("GenericConfirmPopupTrue", shown);
            Assert.Contains("MainMenu/NewGame", shown);

            screen.Run("click MainMenu/NewGame");
            Assert.Contains("-- scene: Scenarios --", screen.Run("click GenericConfirmPopupTrue/OK"));
        }
    }

    [Theory]
    [InlineData("Continue", "InGame")]
    [InlineData("HowToPlay", "howToPlay")]
    public void MenuButtonLoadsItsScene(string button, string scene)
    {
        using (Screen screen = new Screen())
        {
            screen.Run("wait 5.1");
            Assert.Contains("-- scene: " + scene + " --", screen.Run("click MainMenu/" + button));
        }
    }

    [Fact]
    public void CreditsToggleAndRibbonCloses()
    {
        using (Screen screen = new Screen())
        {
            screen.Run("wait 5.1");
            // Each click on Credits toggles the image; the ribbon stays until its Close is
            // clicked.
            Assert.DoesNotContain("MainMenu/CreditsImage", screen.Show());
            screen.Run("click MainMenu/Credits");
            Assert.Contains("MainMenu/CreditsImage: [credits]", screen.Show());
            screen.Run("click MainMenu/Credits");
            Assert.DoesNotContain("MainMenu/CreditsImage", screen.Show());

            Assert.Contains("MainMenu/FreeRibbon: [free version]", screen.Show());
            screen.Run("click MainMenu/FreeRibbon/Close");
            Assert.DoesNotContain("MainMenu/FreeRibbon", screen.Show());
        }
    }

    [Fact]
    public void LanguageListSwitchesLocalization()
    {
        using (Screen screen = new Screen())
        {
            screen.Run("wait 5.1");
            // The items come from the component because the listing shows only the current choice.
            UIPopupList list = Child(Root("MainMenu"), "Language").GetComponent<UIPopupList>();
            Assert.Equal(new[] { "English", "Portuguese" }, list.items);
            Assert.Contains("MainMenu/Language: \"English\"", screen.Show());

            screen.Run("pick MainMenu/Language Portuguese");

            Assert.Equal("Portuguese", Localization.instance.currentLanguage);
        }
    }

    [Fact]
    public void CameraGlidesBetweenRooms()
    {
        using (Screen screen = new Screen().InGame())
        {
            string shown = screen.Show();
            // InGame opens on the Quests room, camera at the origin, day 1, two of eight knights.
            Assert.Contains("Camera: camera at (0.0, 0.0, -10.0)", shown);
            Assert.Contains("Quests/NextTurn/absoluteDay: \"Day 1\"", shown);
            Assert.Contains("Knights/Count: \"2/8\"", shown);

            // The glide to the Knights room at y = -1000 takes between 0.5 and 1.1 seconds:
            // strictly between the rooms at 0.5, arrived at 1.1.
            screen.Run("click Quests/GoToKnights", "wait 0.5");
            Assert.InRange(CameraY(), -999f, -1f);
            screen.Run("wait 0.6");
            Assert.Contains("Camera: camera at (0.0, -1000.0, -10.0)", screen.Show());

            screen.Run("click Knights/GoToQuests", "wait 1.1");
            Assert.Contains("Camera: camera at (0.0, 0.0, -10.0)", screen.Show());
        }
    }

    [Fact]
    public void QuestPopUpPlaysSoundsAndGoesToKnights()
    {
        using (Screen screen = new Screen().InGame())
        {
            // Sounds appear as lines of Run's output, so each is checked on the command that plays
            // it.
            Assert.Contains("sound: OpenQuest", screen.Run("click Quests/Quest0"));
            screen.Run("click Quests/PopUps/QuestPopUp/ChooseKnight", "wait 0.5");
            Assert.InRange(CameraY(), -999f, -1f);
            screen.Run("wait 0.6");
            Assert.Contains("Camera: camera at (0.0, -1000.0, -10.0)", screen.Show());

            Assert.Contains("sound: KnightInserted", screen.Run("click Knights/Knight0/Portrait"));
            Assert.Contains("sound: Click", screen.Run("click Quests/PopUps/QuestPopUp/X"));
        }
    }

    [Fact]
    public void TipsShowAtFirstGameOnlyAndOnRequest()
    {
        // Tip timeline: page 1 at once and still at 4.8 seconds, page 2 with a click by 5.1, page
        // 3 in the Knights room 5 seconds on, gone 5 later.
        using (Screen screen = new Screen().InGame(tips: true))
        {
            Assert.Contains("Quests/PopUps/TipPopUp(Clone)/TutorialPage: \"1/3\"", screen.Show());
            screen.Run("wait 4.8");
            Assert.Contains("TutorialPage: \"1/3\"", screen.Show());
            Assert.Contains("sound: Click", screen.Run("wait 0.3"));
            Assert.Contains("Quests/PopUps/TipPopUp(Clone)/TutorialPage: \"2/3\"", screen.Show());
            screen.Run("wait 5");
            Assert.Contains("Knights/PopUps/TipPopUp(Clone)/TutorialPage: \"3/3\"", screen.Show());
            screen.Run("wait 5");
            Assert.DoesNotContain("TipPopUp", screen.Show());

            // Continuing must not bring the tips back; only HowToPlay restarts them at page 1.
            screen.Run("click Quests/Back", "click MainMenu/Continue", "wait 0.1");
            Assert.DoesNotContain("TipPopUp", screen.Show());

            screen.Run("click Quests/HowToPlay");
            Assert.Contains("Quests/PopUps/TipPopUp(Clone)/TutorialPage: \"1/3\"", screen.Show());
        }
    }

    [Fact]
    public void BackReturnsToMainMenu()
    {
        using (Screen screen = new Screen().InGame())
        {
            Assert.Contains("-- scene: mainMenu --", screen.Run("click Quests/Back"));
            Assert.Contains("MainMenu/Continue", screen.Show());
        }
    }

    /// <summary>
    /// Enumerable.Last takes the root listed last when several share a name and throws when none
    /// has it.
    /// </summary>
    private static GameObject Root(string name)
    {
        return Host.Roots.Last(root => root.name == name);
    }

    /// <summary>
    /// Searches direct children only; null when none matches.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        foreach (Transform child in parent.transform)
        {
            if (child.gameObject.name == name)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    private static float CameraY()
    {
        return Root("Camera").transform.position.y;
    }
}
