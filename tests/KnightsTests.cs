/*
 * Checks the knights panel and the party model, partly through Screen commands and its listing,
 * partly by calling a KnightsInc from TestGame.New directly. A Screen game starts with two of
 * eight knights and 40 in the bank, and the expected money and weekly costs below are traced from
 * those numbers. Send fixes a quest's outcome with a FixedRandom roll, and the next turn resolves
 * quests, begging, quitting and the nightly offer of a new knight.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using controller;
using model;
using UnityEngine;
using Xunit;

public class KnightsTests
{
    private const string Popups = "Knights/PopUps/";

    [Fact]
    public void PanelListsThePartyAPageAtATime()
    {
        using (Screen screen = new Screen().InGame())
        {
            string[] names = screen.Game.KnightsParty.Select(k => k.Name).ToArray();
            string shown = screen.Show();
            Assert.Contains("Knights/Count: \"2/8\"", shown);
            Assert.Contains("Knights/Knight0/kinaName: \"" + names[0] + "\"", shown);
            Assert.Contains("Knights/Knight1/kinaName: \"" + names[1] + "\"", shown);
            Assert.Contains("Knights/Knight0/kinaQuit: [VOID]", shown);

            // With four knights and three slots a page there are two pages, so the fourth knight
            // (index 3) is slot 0 of page 2.
            screen.Game.KnightsParty.AddKnight();
            screen.Game.KnightsParty.AddKnight();
            string fourth = screen.Game.KnightsParty.Last().Name;
            Assert.Contains("Knights/Page: \"1/2\"", screen.Show());
            string next = screen.Run("click Knights/NextPage", "show");
            Assert.Contains("Knights/Count: \"4/8\"", next);
            Assert.Contains("Knights/Knight0/kinaName: \"" + fourth + "\"", next);
        }
    }

    [Fact]
    public void SackShowsTodaysFeeAndOkRemovesTheKnightAndCharges()
    {
        using (Screen screen = new Screen().InGame())
        {
            IKnight[] knights = screen.Game.KnightsParty.ToArray();
            // The fee depends on the day, so it is taken for the current one, as the popup shows
            // it.
            int fee = knights[0].Fee(screen.Game.TurnController.GetCurrentDay());
            string asked = screen.Run("click Knights/Knight0/Sack", "show");
            Assert.Contains("SackPopUp(Clone)/kinaName: \"" + knights[0].Name + "\"", asked);
            Assert.Contains("SackPopUp(Clone)/kinaFee: \"" + fee + "\"", asked);
            Assert.Contains("Knights/Count: \"2/8\"", screen.Run("click " + Popups + "SackPopUp/Cancel", "show"));

            string sacked = screen.Run("click Knights/Knight0/Sack", "click " + Popups + "SackPopUp/OK", "show");
            Assert.Contains("Knights/Count: \"1/8\"", sacked);
            Assert.Contains("Knights/Knight0/kinaName: \"" + knights[1].Name + "\"", sacked);
            // The bank starts at 40 and sacking takes the shown fee, so 40 - fee remains.
            Assert.Contains("bankCurrentMoney: \"" + (40 - fee) + "\"", sacked);
        }
    }

    [Fact]
    public void BeggingKnightIsBusyForTheDayAndBringsHisReward()
    {
        using (Screen screen = new Screen().InGame())
        {
            int reward = ((Knight)screen.Game.KnightsParty.First()).BegReward;
            Assert.Contains("BegPopUp(Clone)/begReward: \"" + reward + "\"", screen.Run("click Knights/Knight0/Beg", "show"));
            // OK marks the knight busy; with one knight still idle, NextTurn first asks for
            // confirmation before the results and summary.
            string begging = screen.Run("click " + Popups + "BegPopUp/OK", "show");
            Assert.Contains("Knights/Knight0/kinaInQuest: \"True\"", begging);

            string asked = screen.Run("click Quests/NextTurn", "show");
            Assert.Contains("There are still 1 idle knights", asked);
            string summary = screen.Run("click Quests/PopUps/GenericOkCancelPopUp/OK", "click Quests/PopUps/ResultsPopUp/OK", "show");
            Assert.Contains("SummaryPopUp(Clone)/QuestsSucceeded: \"0\"", summary);
            Assert.Contains("SummaryPopUp(Clone)/BeggingKnights: \"1\"", summary);
            Assert.Contains("SummaryPopUp(Clone)/MoneyDifference: \"+" + reward + "\"", summary);
            Assert.Contains("bankCurrentMoney: \"" + (40 + reward) + "\"", summary);
        }
    }

    [Fact]
    public void EachNightAKnightAsksToJoinAndOkHiresAndSaves()
    {
        using (Screen screen = new Screen().InGame())
        {
            // The first night's offer is cancelled and the count stays 2; the second night's is
            // read from the listing and accepted.
            string cancelled = screen.Run(EndDay().Concat(new[] { "click Quests/PopUps/NewKnightPopUp/Cancel", "show" }).ToArray());
            Assert.Contains("Knights/Count: \"2/8\"", cancelled);

            string asked = screen.Run(EndDay().Concat(new[] { "show" }).ToArray());
            string name = Regex.Match(asked, "NewKnightPopUp\\(Clone\\)/kinaName: \"(.*)\"").Groups[1].Value;
            Assert.NotEqual("", name);
            // Occurrences of the name are counted rather than tested for, so the check still holds
            // when a current knight already bears the same name.
            int saved = Regex.Matches(PlayerPrefs.GetString("knightsParty"), Regex.Escape(name)).Count;

            Assert.Contains("Knights/Count: \"3/8\"", screen.Run("click Quests/PopUps/NewKnightPopUp/OK", "show"));
            Assert.Equal(saved + 1, Regex.Matches(PlayerPrefs.GetString("knightsParty"), Regex.Escape(name)).Count);
        }
    }

    [Fact]
    public void KnightWhoLevelsUpOnAQuestOpensTheLevelUpPopUp()
    {
        using (Screen screen = new Screen().InGame())
        {
            IKnight kina = screen.Game.KnightsParty.First();
            // A roll of 0.99 makes the knight succeed and level up when the turn resolves; the
            // salary shown must then match the new weekly cost.
            Send(screen.Game, kina, 0.99f);
            string shown = screen.Run("click Quests/NextTurn", "click Quests/PopUps/GenericOkCancelPopUp/OK", "show");
            Assert.Contains("LevelUpPopUp(Clone)/kinaName: \"" + kina.Name + "\"", shown);
            Assert.Contains("LevelUpPopUp(Clone)/kinaLVLvalue: \"" + (kina.Level + 1) + "\"", shown);
            Assert.Contains("bankCurrentTotalSalary: \"" + screen.Game.KnightsParty.GetWeeklyCost() + "\"", shown);
        }
    }

    [Fact]
    public void KnightWhoseHappinessFallsToZeroQuitsAndHisFeeIsTaken()
    {
        using (Screen screen = new Screen().InGame())
        {
            Knight[] knights = screen.Game.KnightsParty.Cast<Knight>().ToArray();
            // Smile 1 and a certain failure (roll 0) bring happiness to zero, so the knight quits
            // and his quit fee of 20 comes off the 40 in the bank.
            knights[0].Smile = 1;
            Send(screen.Game, knights[0], 0f);

            string results = screen.Run("click Quests/NextTurn", "click Quests/PopUps/GenericOkCancelPopUp/OK", "show");
            Assert.Contains("Result0/kinaQuitFee: \"-20\"", results);
            string summary = screen.Run("click Quests/PopUps/ResultsPopUp/OK", "show");
            Assert.Contains("SummaryPopUp(Clone)/MoneyDifference: \"-20\"", summary);
            Assert.Contains("bankCurrentMoney: \"20\"", summary);
            Assert.Contains("Knights/Count: \"1/8\"", summary);
            Assert.Contains("Knights/Knight0/kinaName: \"" + knights[1].Name + "\"", summary);
        }
    }

    [Fact]
    public void NamesReadLikeSirFirstNameTheEpithetAndIncludeTheRoundTable()
    {
        // UnityEngine.Random is unseeded: missing one of 15 first names in 2000 draws has odds below 1e-50.
        NameController names = new NameController();
        HashSet<string> firstNames = new HashSet<string>();
        for (int i = 0; i < 2000; i++)
        {
            string name = names.CreateNewName();
            // Each name must have the shape "Sir X, the Y", and Knight must read X back as
            // FirstName.
            Match match = Regex.Match(name, "^Sir ([A-Z][a-z]+), the [A-Z][a-z]+$");
            Assert.True(match.Success, name);
            Assert.Equal(match.Groups[1].Value, new Knight(name).FirstName);
            firstNames.Add(match.Groups[1].Value);
        }
        Assert.Subset(firstNames, new HashSet<string> { "Lancelot", "Arthur", "Merlin", "Mortred", "Gallahad" });
    }

    [Fact]
    public void WeeklyCostFollowsHireSackAndLevelUp()
    {
        KnightsInc game = TestGame.New();
        // Two knights cost 40 a week and a third adds 20; sacking him brings it back, and one
        // level gained adds 10.
        Assert.Equal(40, game.KnightsParty.GetWeeklyCost());
        game.KnightsParty.AddKnight();
        Assert.Equal(60, game.KnightsParty.GetWeeklyCost());
        game.KnightsParty.CreateSackPopUp(game.KnightsParty.Last(), game.TurnController.GetCurrentDay()).Ok();
        Assert.Equal(40, game.KnightsParty.GetWeeklyCost());

        Send(game, game.KnightsParty.First(), 0.99f);
        // Next resolves the quest sent with roll 0.99, and the level gained lifts the cost from 40
        // to 50.
        game.TurnController.Next();
        Assert.Equal(50, game.KnightsParty.GetWeeklyCost());
    }

    [Fact]
    public void RefreshKnightsRemovesQuittersAndBringsEveryoneBack()
    {
        KnightsInc game = TestGame.New(knights: 3);
        IInternalKnightsParty party = (IInternalKnightsParty)game.KnightsParty;
        Knight[] knights = party.Cast<Knight>().ToArray();
        // Knight 0 returns from his quest and knight 1, at Smile 0, is dropped with one removal
        // event; knight 2 stays as he is.
        knights[0].InQuest = true;
        knights[1].Smile = 0;
        int removed = 0;
        // CListeners.Make wraps the lambda as a listener so the removal event can be counted.
        party.OnKnightRemoved.Register(CListeners.Make(() => removed++));

        party.RefreshKnights(game.TurnController.GetCurrentDay());
        Assert.True(party.SequenceEqual(new IKnight[] { knights[0], knights[2] }));
        Assert.Equal(1, removed);
        Assert.False(knights[0].InQuest);
    }

    [Fact]
    public void BeggingCountsASuccessWithoutExperienceOrHappiness()
    {
        KnightsInc game = TestGame.New();
        Knight kina = (Knight)game.KnightsParty.First();
        EndTurnResults results = null;
        game.TurnController.OnNextTurn.Register(CListeners.Make<EndTurnResults>(r => results = r));
        game.KnightsParty.CreateBegPopUp(kina).Ok();
        Assert.Equal(1, game.KnightsParty.AvailableKnights);

        game.TurnController.Next();
        // Results read as one success, no failures and the beg reward; experience stays 0, Smile
        // is 3 and the knight is free again.
        Assert.Equal(new[] { 1, 0, kina.BegReward }, new[] { results.Successes, results.Failures, results.TotalReward });
        Assert.Equal(0, kina.Experience);
        Assert.Equal(3, kina.Smile);
        Assert.False(kina.InQuest);
    }

    [Fact]
    public void FullPartyCannotAddAKnightAndGetsNoCandidate()
    {
        // Seven knights leave one place: the first night offers one candidate, whose Ok fills the
        // party to eight.
        KnightsInc game = TestGame.New(knights: 7);
        List<KnightConfirmation> candidates = new List<KnightConfirmation>();
        game.KnightsParty.NewKnightConfirmation.Register(CListeners.Make<KnightConfirmation>(candidates.Add));
        game.TurnController.Next();
        Assert.Single(candidates);

        candidates[0].Ok();
        Assert.Equal(8, game.KnightsParty.Count());
        // With eight, AddKnight refuses and the next night offers nobody, so candidates keeps its
        // single entry.
        Assert.False(game.KnightsParty.AddKnight());
        game.TurnController.Next();
        Assert.Single(candidates);
        Assert.Equal(8, game.KnightsParty.Count());
    }

    [Fact]
    public void KnightOnAQuestCannotBeSackedOrSentBegging()
    {
        using (Screen screen = new Screen().InGame())
        {
            // A knight sent on a quest (roll 0, though the outcome waits for the next turn) opens
            // neither the sack nor the beg popup; Knight1 still can.
            Send(screen.Game, screen.Game.KnightsParty.First(), 0f);
            string shown = screen.Run("click Knights/Knight0/Sack", "click Knights/Knight0/Beg", "show");
            Assert.DoesNotContain("SackPopUp(Clone)", shown);
            Assert.DoesNotContain("BegPopUp(Clone)", shown);
            Assert.Contains("SackPopUp(Clone)", screen.Run("click Knights/Knight1/Sack", "show"));
        }
    }

    /// <summary>
    /// For days where nobody was sent: NextTurn, OK on the idle-knights warning, then OK on the
    /// summary, with no results popup between them.
    /// </summary>
    private static string[] EndDay()
    {
        return new[] { "click Quests/NextTurn", "click Quests/PopUps/GenericOkCancelPopUp/OK", "click Quests/PopUps/SummaryPopUp/OK" };
    }

    /// <summary>
    /// Sends the knight on the first listed quest through a quest popup whose FixedRandom fixes the
    /// roll: 0.99 gives a success in these tests and 0 a failure.
    /// </summary>
    private static void Send(KnightsInc game, IKnight kina, float roll)
    {
        IQuestPopUp popUp = game.CreateQuestPopUp(game.QuestManager.First(), new CEventSlot<IKnight>(), new FixedRandom(roll));
        popUp.SetKnight(kina);
        popUp.Ok();
    }
}
