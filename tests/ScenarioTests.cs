/*
 * Tests the scenario list and each scenario's goal. The screen tests start a host through
 * Scenarios or Screen.InGame and click through the scenarios screen, its pop-ups and the save. The
 * goal tests give a scenario a game from TestGame with Watch, set knight experience or funds, then
 * call Next for whole days and read IsCompleted. Watch and Experience return the game they set up,
 * so they can be nested with Days to build a case in one line.
 */
using System.Collections.Generic;
using System.Linq;
using controller;
using model;
using UnityEngine;
using Xunit;

public class ScenarioTests
{
    /// <summary>
    /// Path prefix of the scenario pop-up as Show prints it.
    /// </summary>
    private const string PopUp = "Scenarios/PopUps/ScenarioPopUp(Clone)/";

    [Fact]
    public void ScenariosScreenListsTheSevenAPageAtATime()
    {
        using (Screen screen = Scenarios())
        {
            // The seven scenarios in manager order; scenario i must show on row i % 3 of page i /
            // 3 + 1.
            List<IGameScenario> scenarios = EngineLink.GetInstance().ScenarioManager.ToList();
            Assert.Equal(new[] { "Free Play", "Happy Three Friends", "Midas Inc.", "Efficient Staff", "Rich CEO Is Rich", "Trio of Heroes", "Lancelot Family" },
                         scenarios.Select(s => ((BaseGameScenario)s).Name));
            string shown = screen.Show();
            for (int i = 0; i < scenarios.Count; i++)
            {
                // Rows 0 to 2 fill a page; at i = 3 and i = 6 the next page is shown, so i = 6
                // lands on row 0 of page 3.
                if (i > 0 && i % 3 == 0)
                {
                    shown = screen.Run("click Scenarios/NextPage", "show");
                }
                BaseGameScenario scenario = (BaseGameScenario)scenarios[i];
                string row = "Scenarios/Scenario" + i % 3 + "/";
                Assert.Contains(row + "scenarioName: \"" + scenario.Name + "\"", shown);
                Assert.Contains(row + "scenarioDesc: \"" + scenario.Description + "\"", shown);
                // Rank is shown one higher, so rank 0 shows as [1].
                Assert.Contains(row + "scenarioRank: [" + (scenario.Rank + 1) + "]", shown);
                Assert.Contains(row + "scenarioCompleted: [" + (scenario.IsCompleted ? "check" : "VOID") + "]", shown);
                // A playable scenario shows [VOID] here, and a locked one shows [locker].
                Assert.Contains(row + "canPlay: [" + (scenario.CanPlay() ? "VOID" : "locker") + "]", shown);
            }
            // Page 3 holds only the seventh scenario, so it has no row 1.
            Assert.Contains("Scenarios/Page: \"3/3\"", shown);
            Assert.DoesNotContain("Scenarios/Scenario1/", shown);
        }
    }

    [Fact]
    public void PlayableScenarioBecomesCurrentAndStartsTheGame()
    {
        using (Screen screen = Scenarios())
        {
            // Row 1 of page 1 is Happy Three Friends, which can be played, so its pop-up has no
            // locked text.
            string shown = screen.Run("click Scenarios/Scenario1/Play", "show");
            Assert.Contains(PopUp + "scenarioName: \"Happy Three Friends\"", shown);
            Assert.DoesNotContain("lockedText", shown);
            Assert.Contains("-- scene: InGame --", screen.Run("click Scenarios/PopUps/ScenarioPopUp/OK"));
            // OK loads the game with the level-up scenario as the current one.
            Assert.IsType<LevelUp3KnightsInADay>(EngineLink.GetInstance().ScenarioManager.CurrentScenario);
        }
    }

    [Fact]
    public void LockedScenarioSaysFullVersionOnlyAndItsOkOnlyCloses()
    {
        using (Screen screen = Scenarios())
        {
            // Row 2 of page 1, Midas Inc., is locked, and its pop-up says so.
            Assert.Contains(PopUp + "lockedText: \"(Available only on the full version!)\"", screen.Run("click Scenarios/Scenario2/Play", "show"));
            // Its OK only closes the pop-up: no scene loads and the current scenario stays Free
            // Play.
            string shown = screen.Run("click Scenarios/PopUps/ScenarioPopUp/OK", "wait 0.5", "show");
            Assert.DoesNotContain("-- scene:", shown);
            Assert.DoesNotContain("ScenarioPopUp(Clone)", shown);
            Assert.IsType<FreePlayGameScenario>(EngineLink.GetInstance().ScenarioManager.CurrentScenario);
        }
    }

    [Fact]
    public void LockedScenarioCantBeChosenThroughTheManagerOrTheSave()
    {
        using (Screen screen = Scenarios())
        {
            GameScenarioManager manager = EngineLink.GetInstance().ScenarioManager;
            // Choosing the locked third scenario through the manager is refused the same way, with
            // no scene change.
            manager.CreateChangePopUp(manager.ElementAt(2)).Ok();
            Assert.DoesNotContain("-- scene:", screen.Run("wait 0.1"));
            Assert.IsType<FreePlayGameScenario>(manager.CurrentScenario);
            EngineLink.GetInstance().SaveGame();
            // Edits the saved progress so that it names the locked scenario as current; the
            // Replace takes effect only if the saved text holds the index exactly as written here.
            PlayerPrefs.SetString("scenarios", PlayerPrefs.GetString("scenarios").Replace("\"m_currentScenario\":0", "\"m_currentScenario\":2"));
            PlayerPrefs.Save();
        }
        using (Screen screen = new Screen(true).InGame())
        {
            // On restart, the locked index in the save isn't taken and Free Play stays current.
            Assert.IsType<FreePlayGameScenario>(EngineLink.GetInstance().ScenarioManager.CurrentScenario);
        }
    }

    [Fact]
    public void BackReturnsToTheMainMenu()
    {
        using (Screen screen = Scenarios())
        {
            Assert.Contains("-- scene: mainMenu --", screen.Run("click Scenarios/Back"));
            Assert.Contains("MainMenu/NewGame: \"New Game\"", screen.Show());
        }
    }

    [Fact]
    public void ScenarioInfoShowsTheCurrentScenario()
    {
        using (Screen screen = new Screen().InGame())
        {
            GameScenarioManager manager = EngineLink.GetInstance().ScenarioManager;
            // The second scenario is made current through the manager before the info pop-up is
            // opened.
            manager.CreateChangePopUp(manager.ElementAt(1)).Ok();
            string shown = screen.Run("wait 0.1", "click Quests/ScenarioInfo", "show");
            Assert.Contains("Quests/PopUps/ScenarioInfoPopUp(Clone)/scenarioName: \"Happy Three Friends\"", shown);
        }
    }

    [Fact]
    public void MetGoalOpensWinWhoseOkClearsTheGameAndKeepsTheCompletion()
    {
        using (Screen screen = Scenarios())
        {
            ((KnightsParty)screen.Game.KnightsParty).AddKnight();
            // With a third knight added, the level-up scenario is started.
            screen.Run("click Scenarios/Scenario1/Play", "click Scenarios/PopUps/ScenarioPopUp/OK");
            foreach (Knight knight in screen.Game.KnightsParty)
            {
                // 20 is where a knight first levels up (19 isn't enough, as the
                // LevelUp3KnightsInADay test shows), so all three knights level up on the same
                // day.
                knight.Experience = 20;
            }
            const string levelUp = "click Quests/PopUps/LevelUpPopUp/OK";
            // Each level-up pop-up is closed, then ending the turn lets the scenario count three
            // level-ups in one day and open the win pop-up.
            string shown = screen.Run(levelUp, levelUp, levelUp, "click Quests/NextTurn", "click Quests/PopUps/GenericOkCancelPopUp/OK", "show");
            Assert.Contains("Quests/PopUps/WinPopUp(Clone)/scenarioName: \"Happy Three Friends\"", shown);

            // The win OK returns to the menu and deletes the game save but keeps scenario
            // progress.
            Assert.Contains("-- scene: mainMenu --", screen.Run("click Quests/PopUps/WinPopUp/OK"));
            Assert.False(PlayerPrefs.HasKey("knightsParty"));
            Assert.False(PlayerPrefs.HasKey("turnController"));
            Assert.True(PlayerPrefs.HasKey("scenarios"));
            shown = screen.Run("click MainMenu/NewGame", "click GenericConfirmPopupTrue/OK", "show");
            Assert.Contains("Scenarios/Scenario1/scenarioCompleted: [check]", shown);
        }
        // A restart with the save kept still shows the completion.
        using (Screen screen = Scenarios(true))
        {
            Assert.Contains("Scenarios/Scenario1/scenarioCompleted: [check]", screen.Show());
        }
    }

    [Fact]
    public void ContinueWithNoScenarioChosenPlaysFreePlayWhichNeverWins()
    {
        using (Screen screen = new Screen().InGame())
        {
            Assert.IsType<FreePlayGameScenario>(EngineLink.GetInstance().ScenarioManager.CurrentScenario);
            // Free Play is current, and 10000 more gold still brings no win at the end of the day.
            Earn(screen.Game, 10000);
            string shown = screen.Run("click Quests/NextTurn", "click Quests/PopUps/GenericOkCancelPopUp/OK", "show");
            Assert.Contains("Quests/NextTurn/absoluteDay: \"Day 2\"", shown);
            Assert.DoesNotContain("WinPopUp", shown);
        }
    }

    [Fact]
    public void LevelUp3KnightsInADayNeedsThreeLevelUpsInTheDay()
    {
        LevelUp3KnightsInADay two = new LevelUp3KnightsInADay();
        // 19 stays below the 20 at which a knight levels up, so only two of the three knights
        // level up that day.
        Days(Experience(Watch(two, 3), 20, 50, 19), 1);
        Assert.False(two.IsCompleted);

        LevelUp3KnightsInADay three = new LevelUp3KnightsInADay();
        Days(Experience(Watch(three, 3), 20, 50, 20), 1);
        Assert.True(three.IsCompleted);

        LevelUp3KnightsInADay twoDays = new LevelUp3KnightsInADay();
        // Two knights level up on day 1; on day 2 only the third reaches 20, since the first two
        // already have it, so no single day has three level-ups.
        KnightsInc game = Experience(Watch(twoDays, 3), 20, 20);
        Days(game, 1);
        Days(Experience(game, 20, 20, 20), 1);
        Assert.False(twoDays.IsCompleted);
    }

    [Fact]
    public void PayHalfMoneyAtEndWeekNeedsFundsAboveTheWeeksBill()
    {
        PayHalfMoneyAtEndWeek poor = new PayHalfMoneyAtEndWeek();
        // Two knights over eight Next calls: 50 gold isn't enough and 51 is, so the week's bill
        // for two knights falls between them.
        Days(Watch(poor, 2, 50), 8);
        Assert.False(poor.IsCompleted);

        PayHalfMoneyAtEndWeek rich = new PayHalfMoneyAtEndWeek();
        Days(Watch(rich, 2, 51), 8);
        Assert.True(rich.IsCompleted);
    }

    [Fact]
    public void Earn1000GoldInADayNeeds600GainedInOneDay()
    {
        Earn1000GoldInADay scenario = new Earn1000GoldInADay();
        KnightsInc game = Watch(scenario);
        // Day 1 gains 400 + 199 = 599, one short. Day 2 gains 300. Day 3 gains 250 + 350 = 600 and
        // completes the goal even though 100 was spent, so spending isn't subtracted.
        Earn(game, 400, -300, 199);
        Days(game, 1);
        Assert.False(scenario.IsCompleted);
        Earn(game, 300);
        Days(game, 1);
        Assert.False(scenario.IsCompleted);
        Earn(game, 250, -100, 350);
        Days(game, 1);
        Assert.True(scenario.IsCompleted);
    }

    [Fact]
    public void Have10000GoldNeedsTheFundsAtTheEndOfTheDayOnce()
    {
        Have10000Gold scenario = new Have10000Gold();
        int wins = 0;
        scenario.OnScenarioComplete.Register(CListeners.Make<IGameScenario>(s => wins++));
        KnightsInc game = Watch(scenario);
        // The starting 40 plus 9960 minus 1 leaves 9999 at the end of day 1, one short; the next 1
        // gold makes 10000.
        Earn(game, 9960, -1);
        Days(game, 1);
        Assert.False(scenario.IsCompleted);
        Earn(game, 1);
        Days(game, 2);
        Assert.True(scenario.IsCompleted);
        // Two more day ends at 10000 gold fire the completion event only once.
        Assert.Equal(1, wins);
    }

    [Fact]
    public void Have3Level10KnightsNeedsThreeKnightsOfLevel9OrMore()
    {
        Have3level10KnightsScenario scenario = new Have3level10KnightsScenario();
        // 2300 experience reaches the goal's level and 1410 doesn't; once the third knight has
        // 2300 as well, all three qualify.
        KnightsInc game = Experience(Watch(scenario, 3), 2300, 5000, 1410);
        Days(game, 1);
        Assert.False(scenario.IsCompleted);
        Days(Experience(game, 2300, 5000, 2300), 1);
        Assert.True(scenario.IsCompleted);
    }

    [Fact]
    public void LancelofFamilyNeedsAllFiveRoundTableKnights()
    {
        LancelofFamily scenario = new LancelofFamily();
        // Four knights aren't enough, nor five after one AddKnight; the sixth knight, added next,
        // completes the goal.
        KnightsInc game = Watch(scenario, 4, 40, "Sir Lancelot, the A", "Sir Arthur, the B", "Sir Merlin, the C", "Sir Mortred, the D", "Sir Bors, the E", "Sir Gallahad, the F");
        ((KnightsParty)game.KnightsParty).AddKnight();
        Days(game, 1);
        Assert.False(scenario.IsCompleted);
        ((KnightsParty)game.KnightsParty).AddKnight();
        Days(game, 1);
        Assert.True(scenario.IsCompleted);
    }

    /// <summary>The scenarios screen of a new game, reached from the main menu; the game's tips are off.</summary>
    private static Screen Scenarios(bool keepSave = false)
    {
        // Past the splash, New Game and its confirm open the scenarios screen; tips are turned off
        // afterwards, for the game that a test then starts from here.
        Screen screen = new Screen(keepSave);
        screen.Run("wait 5.1", "click MainMenu/NewGame", "click GenericConfirmPopupTrue/OK");
        PlayerPrefs.SetInt("PlayHowToPlay", 0);
        return screen;
    }

    private static KnightsInc Watch(BaseGameScenario scenario, int knights = 2, int funds = 40, params string[] names)
    {
        // A fixed 0.5 random keeps the quests the same on every run; when no names are given, the
        // generator gets one default name.
        KnightsInc game = TestGame.New(new FixedRandom(0.5f), knights, funds, new MockNameGenerator(names.Length > 0 ? names : new[] { "Sir A, the B" }));
        scenario.WatchGameInstance(game);
        return game;
    }

    private static KnightsInc Experience(KnightsInc game, params int[] experience)
    {
        // Sets the first experience.Length knights in party order; more values than knights throws
        // an index error.
        Knight[] knights = game.KnightsParty.Cast<Knight>().ToArray();
        for (int i = 0; i < experience.Length; i++)
        {
            knights[i].Experience = experience[i];
        }
        return game;
    }

    private static void Earn(KnightsInc game, params int[] amounts)
    {
        // Each amount is a separate funds change through the pop-up, so a scenario sees the gains
        // and the spending one at a time.
        foreach (int amount in amounts)
        {
            ((IInternalKnightsIncBank)game.KnightsIncBank).CreateChangeFundsPopUp(amount).Ok();
        }
    }

    private static void Days(KnightsInc game, int days)
    {
        // Each Next call ends one day, which is when the goal tests read completion.
        for (int i = 0; i < days; i++)
        {
            game.TurnController.Next();
        }
    }
}
