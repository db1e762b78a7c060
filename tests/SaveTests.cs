/*
 * Checks that a game survives saving and restarting. Most tests drive the host through Screen
 * commands, end a Screen, then open a new Screen with keepSave so the program reads the last save,
 * and compare State strings taken before and after. A Screen built without keepSave deletes the
 * prefs file, so each of those tests starts from an empty store. Two tests skip the host for the
 * saving: they write or round-trip the four game parts and the scenario manager themselves, then
 * check what is loaded back. ShowWithScenario, Load, State and Progress turn games and screens
 * into text or parts for the asserts to compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using controller;
using model;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Prefix of the day label as Show prints it; tests append the number and closing quote, so DAY
    /// + "3\"" matches day 3.
    /// </summary>
    private const string DAY = "Quests/NextTurn/absoluteDay: \"Day ";
    /// <summary>
    /// Prefix of the scenario name inside the info pop-up that ShowWithScenario opens.
    /// </summary>
    private const string SCENARIO = "ScenarioInfoPopUp(Clone)/scenarioName: \"";
    /// <summary>
    /// The four PlayerPrefs keys that hold the game parts; the version test checks that each is
    /// rewritten in the format whose text doesn't start with "&lt;".
    /// </summary>
    private static readonly string[] KEYS = { "knightsParty", "turnController", "questManager", "knightsBank" };
    /// <summary>
    /// Ends the turn: the OK confirms the end-turn pop-up, and the wait lets the new day come in
    /// before the next command runs.
    /// </summary>
    private static readonly string[] NEXT_TURN = { "click Quests/NextTurn", "click Quests/PopUps/GenericOkCancelPopUp/OK", "wait 0.5" };
    /// <summary>
    /// From inside a game, back to the main menu and into a new game of the second scenario row,
    /// which ScenarioTests shows is Happy Three Friends.
    /// </summary>
    private static readonly string[] PLAY_SCENARIO1 = { "click Quests/Back", "click MainMenu/NewGame", "click GenericConfirmPopupTrue/OK",
        "click Scenarios/Scenario1/Play", "click Scenarios/PopUps/ScenarioPopUp/OK", "wait 0.1" };

    /// <summary>
    /// Three runs in a row: the first save is taken right after a turn starts, the second after the
    /// next turn's hire, and the third run also checks that Continue from the menu reloads that
    /// same save before play goes on.
    /// </summary>
    [Fact]
    public void ContinueBringsBackTheGameSavedAtTurnStartAndHire()
    {
        string turnSave, hireSave;
        using (Screen screen = new Screen().InGame())
        {
            screen.Run(PLAY_SCENARIO1);
            // Changing the first knight and the funds makes the saved state differ from a fresh
            // game, so the State comparison after the restart can't pass by chance.
            Knight kay = (Knight)screen.Game.KnightsParty.First();
            kay.Name = "Sir Kay, the Tall";
            kay.Experience = 60;
            kay.Smile = 2;
            kay.Helmet = 7;
            ((IInternalKnightsIncBank)screen.Game.KnightsIncBank).CreateChangeFundsPopUp(100).Ok();
            // Closes the level-up pop-up that the 60 experience brings up, so the turn can then be
            // ended.
            screen.Run("click Quests/PopUps/LevelUpPopUp/OK", "wait 1.1");
            screen.Run(NEXT_TURN);
            turnSave = State(screen.Game);
        }
        // keepSave makes this a restart that reads the save; an equal State means every day,
        // funds, knight and quest value was saved at the start of the turn.
        using (Screen screen = new Screen(true).InGame())
        {
            Assert.Equal(turnSave, State(screen.Game));
            screen.Run(NEXT_TURN);
            // The new day opens a summary and then a hire offer; accepting it adds the third
            // knight, which the next save must hold.
            screen.Run("click Quests/PopUps/SummaryPopUp/OK", "wait 0.5", "click Quests/PopUps/NewKnightPopUp/OK");
            hireSave = State(screen.Game);
        }
        using (Screen screen = new Screen(true).InGame())
        {
            Assert.Equal(hireSave, State(screen.Game));
            string shown = ShowWithScenario(screen);
            Assert.Contains(DAY + "3\"", shown);
            // 140 is the 40 that a new game starts with, as the second test sees after New Game,
            // plus the 100 added before the first save.
            Assert.Contains("bankCurrentMoney: \"140\"", shown);
            Assert.Contains("Knights/Count: \"3/8\"", shown);
            Assert.Contains("Knight0/kinaName: \"Sir Kay, the Tall\"", shown);
            Assert.Contains("Knight0/kinaLVLvalue: \"3\"", shown);
            Assert.Contains("Knight0/kinaSmile: [happy2]", shown);
            Assert.Contains("Knight0/kinaHelmetSprite: [h7]", shown);
            Assert.Contains(SCENARIO + "Happy Three Friends\"", shown);

            // Closing the pop-up, going back to the menu and pressing Continue reloads the saved
            // game, so State must still match the hire save.
            screen.Run("click Quests/PopUps/ScenarioInfoPopUp/OK", "wait 0.5", "click Quests/Back", "click MainMenu/Continue", "wait 0.1");
            Assert.Equal(hireSave, State(screen.Game));
            // The first quest's Id is kept to check below that sending a knight on that quest
            // removes it from the quest list.
            int quest = screen.Game.QuestManager.First().Id;
            // Sacks the third knight, then sends the second knight on the first quest; both
            // changes must show on screen and in the model.
            shown = screen.Run("click Knights/Knight2/Sack", "wait 0.5", "click Knights/PopUps/SackPopUp/OK", "wait 0.5",
                "click Quests/Quest0", "click Quests/PopUps/QuestPopUp/ChooseKnight", "wait 1.1", "click Knights/Knight1/Portrait",
                "click Quests/PopUps/QuestPopUp/OK", "wait 1.1", "show");
            Assert.Contains("Knights/Count: \"2/8\"", shown);
            Assert.Contains("Knight1/kinaInQuest: \"True\"", shown);
            Assert.DoesNotContain(screen.Game.QuestManager, q => q.Id == quest);
            // From the knights room back to the quests room, then one more turn, which moves the
            // day from 3 to 4.
            Assert.Contains(DAY + "4\"", screen.Run(NEXT_TURN.Prepend("click Knights/GoToQuests").Append("show").ToArray()));
        }
    }

    [Fact]
    public void NewGameDeletesTheSaveOnlyWhenConfirmedAndKeepsScenarioProgress()
    {
        using (Screen screen = new Screen())
        {
            // Waits past the splash without clicking Continue, as Screen.InGame would.
            screen.Run("wait 5.1");
            PlayerPrefs.SetInt("PlayHowToPlay", 0);
            GameScenarioManager manager = EngineLink.GetInstance().ScenarioManager;
            // The 10000-gold scenario watches this game; the funds added and the Next call
            // complete it, so scenario progress exists before New Game is tried.
            manager.OfType<Have10000Gold>().First().WatchGameInstance(screen.Game);
            ((IInternalKnightsIncBank)screen.Game.KnightsIncBank).CreateChangeFundsPopUp(10000).Ok();
            screen.Game.TurnController.Next();
            // Cancel on the confirm must leave the save alone: Continue still shows day 2, the day
            // after the Next call.
            screen.Run("wait 0.1", "click Quests/Back", "click MainMenu/NewGame", "click GenericConfirmPopupTrue/Cancel",
                "click MainMenu/Continue", "wait 0.1");
            Assert.Contains(DAY + "2\"", screen.Show());

            // Scenario progress before the confirmed New Game; it must be unchanged afterwards,
            // while the game save is not kept.
            string scenarios = PlayerPrefs.GetString("scenarios");
            string opened = screen.Run("click Quests/Back", "click MainMenu/NewGame", "click GenericConfirmPopupTrue/OK");
            Assert.Contains("-- scene: Scenarios --", opened);
            Assert.Equal(scenarios, PlayerPrefs.GetString("scenarios"));
            // The 10000-gold scenario is fifth in the list, so with three scenarios a page it sits
            // on row 1 of page 2.
            Assert.Contains("Scenarios/Scenario1/scenarioCompleted: [check]", screen.Run("click Scenarios/NextPage", "show"));

            // Continue after a confirmed New Game gives a new game: day 1 and 40 gold.
            string shown = screen.Run("click Scenarios/Back", "click MainMenu/Continue", "wait 0.1", "show");
            Assert.Contains(DAY + "1\"", shown);
            Assert.Contains("bankCurrentMoney: \"40\"", shown);
        }
    }

    [Fact]
    public void VersionOneSaveLoadsAndIsWrittenAgainAsVersionTwo()
    {
        // Builds a version one save by hand: a game moved on one day, with the second scenario
        // chosen, each part stored as XML under its key.
        KnightsInc game = TestGame.New(names: new MockNameGenerator("Sir Kay, the Tall", "Sir Bors, the Bold"));
        game.TurnController.Next();
        GameScenarioManager manager = new GameScenarioManager(game);
        manager.CreateChangePopUp(manager.ElementAt(1)).Ok();
        // Opening and closing a fresh Screen resets the host and deletes the prefs file, so the
        // keys below are written into an emptied store.
        new Screen().Dispose();
        PlayerPrefs.SetString("knightsParty", game.KnightsParty.SerializeToXml());
        PlayerPrefs.SetString("turnController", game.TurnController.SerializeToXml());
        PlayerPrefs.SetString("questManager", game.QuestManager.SerializeToXml());
        PlayerPrefs.SetString("knightsBank", game.KnightsIncBank.SerializeToXml());
        PlayerPrefs.SetString("scenarios", KnightsIncSerialization.SerializeToXml(manager));
        PlayerPrefs.Save();

        using (Screen screen = new Screen(true).InGame())
        {
            // Loading must give the same State as the game that the XML came from.
            Assert.Equal(State(game), State(screen.Game));
            string shown = ShowWithScenario(screen);
            Assert.Contains(DAY + "2\"", shown);
            Assert.Contains("Knights/Knight1/kinaName: \"Sir Bors, the Bold\"", shown);
            Assert.Contains(SCENARIO + "Happy Three Friends\"", shown);
            // The load writes the save again at once: the version number becomes 2 and no part is
            // stored as XML any more.
            Assert.Equal(2, PlayerPrefs.GetInt("gameversion"));
            Assert.All(KEYS, key => Assert.False(PlayerPrefs.GetString(key).StartsWith("<")));

            screen.Run("click Quests/PopUps/ScenarioInfoPopUp/OK", "wait 0.5");
            screen.Run(NEXT_TURN);
            // After a turn, scenario progress is saved in the new format, whose text starts with
            // "{".
            Assert.StartsWith("{", PlayerPrefs.GetString("scenarios"));
        }
        // A second restart reads the rewritten save and still finds the day and the current
        // scenario.
        using (Screen screen = new Screen(true).InGame())
        {
            Assert.Equal(2, screen.Game.TurnController.GetCurrentDay().AbsoluteDay);
            Assert.EndsWith(" Happy Three Friends", Progress(EngineLink.GetInstance().ScenarioManager));
        }
    }

    [Fact]
    public void UnreadableScenarioStringStartsScenarioProgressOverAndTheGameStillLoads()
    {
        using (Screen screen = new Screen().InGame())
        {
            screen.Run(PLAY_SCENARIO1);
            screen.Run(NEXT_TURN);
            // Replaces the scenario progress with text that can't be read, after the turn has
            // written the game save.
            PlayerPrefs.SetString("scenarios", "not a save");
            PlayerPrefs.Save();
        }
        using (Screen screen = new Screen(true).InGame())
        {
            string shown = ShowWithScenario(screen);
            Assert.Contains(DAY + "2\"", shown);
            // The game itself loads at day 2, but scenario progress starts over and the current
            // scenario falls back to Free Play.
            Assert.Contains(SCENARIO + "Free Play\"", shown);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EverySavedPartComesBackAndWorks(bool xml)
    {
        // With the 10000-gold scenario watching a game of three knights and 10000 gold, the two
        // Next calls complete it before the level-up scenario is made current.
        KnightsInc game = TestGame.New(knights: 3, funds: 10000, names: new MockNameGenerator("Sir Kay, the Tall", "Sir Bors, the Bold", "Sir Lot, the Old"));
        GameScenarioManager manager = new GameScenarioManager(game);
        manager.OfType<Have10000Gold>().First().WatchGameInstance(game);
        game.TurnController.Next();
        game.TurnController.Next();
        manager.CreateChangePopUp(manager.OfType<LevelUp3KnightsInADay>().First()).Ok();
        Knight[] knights = game.KnightsParty.Cast<Knight>().ToArray();
        // Different experience, smile and helmet values per knight let State tell the knights
        // apart and check that each field comes back.
        knights[0].Experience = 60;
        knights[0].Smile = 1;
        knights[0].Helmet = 9;
        knights[1].Experience = 120;
        knights[1].Smile = 2;

        KnightsParty party = Load(game.KnightsParty, xml, game.KnightsParty.SerializeToXml, KnightsParty.DeserializeForGame, p => p.Initialize());
        TurnController turn = Load(game.TurnController, xml, game.TurnController.SerializeToXml, TurnController.DeserializeForGame, t => t.Initialize());
        QuestManager quests = Load(game.QuestManager, xml, game.QuestManager.SerializeToXml, QuestManager.DeserializeForGame, q => q.Initialize());
        KnightsIncBank bank = Load(game.KnightsIncBank, xml, game.KnightsIncBank.SerializeToXml, KnightsIncBank.DeserializeForGame, b => b.Initialize());
        // The loaded parts are joined into a game as TestGame joins real parts, and the scenario
        // manager is read back against that game.
        KnightsInc loaded = new KnightsInc(() => party, () => turn, () => quests, () => bank);
        GameScenarioManager scenarios = Load(manager, xml, () => KnightsIncSerialization.SerializeToXml(manager),
            text => GameScenarioManager.DeserializeForGame(text, loaded), m => m.Initialize(loaded));
        Assert.Equal(State(game), State(loaded));
        // One letter per scenario in list order, T for completed, then the current scenario's
        // name; the fifth T is the 10000-gold scenario.
        Assert.Equal("TFFFTFF Happy Three Friends", Progress(manager));
        Assert.Equal(Progress(manager), Progress(scenarios));

        List<string> events = new List<string>();
        // Listeners on each loaded part record the order in which their events fire, which proves
        // the events still work after loading.
        party.OnKnightLevelUp.Register(CListeners.Make<IKnight, int>((kina, old) => events.Add("level " + old)));
        party.OnKnightAdded.Register(CListeners.Make(() => events.Add("added")));
        bank.OnFundsChanged.Register(CListeners.Make<int>(amount => events.Add("funds " + amount)));
        quests.OnRefreshQuests.Register(CListeners.Make(() => events.Add("quests")));
        turn.OnTurnStarted.Register(CListeners.Make(() => events.Add("turn")));
        scenarios.OnAnyScenarioCompleted.Register(CListeners.Make<IGameScenario>(s => events.Add("completed")));
        // Starts the current scenario on the loaded game, so the level-ups below count toward it.
        scenarios.SetupCurrentScenario();
        // 400 more experience gives one level-up event per knight, each recording the level it had
        // before: 2, 3 and 0.
        foreach (Knight kina in party)
        {
            kina.Experience += 400;
        }
        bank.CreateChangeFundsPopUp(5).Ok();
        party.AddKnight();
        turn.Next();
        // Three level-ups in one day complete the scenario when the turn ends, and the completion
        // fires before the quests refresh and the new turn starts.
        Assert.Equal(new[] { "level 2", "level 3", "level 0", "funds 5", "added", "completed", "quests", "turn" }, events);
        Assert.Equal(3, turn.GetCurrentDay().AbsoluteDay);
    }

    /// <summary>
    /// Opens the current scenario's info pop-up and returns what the screen printed with it;
    /// callers close it with its OK before going on.
    /// </summary>
    private static string ShowWithScenario(Screen screen)
    {
        return screen.Run("click Quests/ScenarioInfo", "wait 0.5", "show");
    }

    /// <summary>The part written in one format and read back, as EngineLink reads it.</summary>
    private static T Load<T>(object part, bool xml, Func<string> toXml, Func<string, T> fromXml, Action<T> initialize)
    {
        // The XML branch reads the text back with the part's own DeserializeForGame and doesn't
        // call initialize.
        if (xml)
        {
            return fromXml(toXml());
        }
        // The other format is checked not to be XML, then the object it gives is cast to T and
        // initialized before use.
        KnightsIncSerialization serialization = new KnightsIncSerialization();
        string text = serialization.Serialize(part);
        Assert.False(text.StartsWith("<"));
        T loaded = (T)serialization.Deserialize(text);
        initialize(loaded);
        return loaded;
    }

    /// <summary>What the game reads of the day, funds, knights and quests.</summary>
    private static string State(KnightsInc game)
    {
        // Day and funds first, then one entry per knight and per quest in list order, so two games
        // give equal strings only when all these values and both orders match.
        string state = game.TurnController.GetCurrentDay().AbsoluteDay + " " + game.KnightsIncBank.Funds;
        foreach (IKnight k in game.KnightsParty)
        {
            // The trait colour is written as its red, green and blue parts.
            Color c = k.Trait.TraitColor;
            state += $"|{k.Name} {k.Trait.Name} {c.r},{c.g},{c.b} {k.Experience} {k.Level} {k.Smile} {k.Helmet}";
        }
        foreach (Quest q in game.QuestManager)
        {
            state += $"|{q.Id} {q.Name} {q.Rank} {q.Trait.Name}";
        }
        return state;
    }

    private static string Progress(GameScenarioManager manager)
    {
        // For example "TFFFTFF Happy Three Friends": one letter per scenario in list order, a
        // space, then the current scenario's name.
        return string.Concat(manager.Select(s => s.IsCompleted ? "T" : "F")) + " " + ((BaseGameScenario)manager.CurrentScenario).Name;
    }
}
