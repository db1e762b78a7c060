/*
 * Checks the day's quest list, the quest popup and the quest rules: generation, risk, reward, text
 * formatting and removal. UI tests run commands on a Screen in game; model tests build a
 * KnightsInc with TestGame.New, or a QuestManager or QuestGenerator directly. Randomness is pinned
 * with FixedRandom, or with Walk, which steps through every template choice so generated text can
 * be checked exhaustively.
 */
using System.Collections.Generic;
using System.Linq;
using controller;
using model;
using UnityEngine;
using Xunit;

public class QuestTests
{
    private const string PopUp = "Quests/PopUps/QuestPopUp(Clone)/";

    [Fact]
    public void QuestsPanelListsTheDaysQuestsAPageAtATime()
    {
        using (Screen screen = new Screen().InGame())
        {
            List<Quest> quests = screen.Game.QuestManager.ToList();
            string shown = screen.Show();
            // Two knights give four quests; with three slots a page the fourth sits alone on page
            // 2, in slot 0.
            Assert.Equal(4, quests.Count);
            for (int i = 0; i < 3; i++)
            {
                AssertSlot(shown, i, quests[i]);
            }
            Assert.Contains("Quests/Page: \"1/2\"", shown);
            shown = screen.Run("click Quests/NextPage", "show");
            AssertSlot(shown, 0, quests[3]);
            Assert.DoesNotContain("Quests/Quest1/", shown);
            Assert.Contains("Quests/Page: \"2/2\"", shown);
        }
    }

    [Fact]
    public void DayListHasTwoQuestsPerKnightRankedFromLevelsAndIsNewEachDay()
    {
        KnightsInc game = TestGame.New(new FixedRandom(0.5f, 0.7f, 0.9f, 0.5f));
        Assert.Equal(new[] { 0, 1, 0, 0 }, game.QuestManager.Select(q => q.Rank));
        // Ids are saved so the next day's list can be checked for complete renewal.
        List<int> ids = game.QuestManager.Select(q => q.Id).ToList();
        ((Knight)game.KnightsParty.First()).Experience = 180;
        ((Knight)game.KnightsParty.Last()).Experience = 50;

        // Raising experience to 180 and 50 before the turn moves the new list up to ranks 2, 2, 1,
        // 1.
        game.TurnController.Next();

        Assert.Equal(new[] { 2, 2, 1, 1 }, game.QuestManager.Select(q => q.Rank));
        Assert.DoesNotContain(game.QuestManager, q => ids.Contains(q.Id));
        TraitController traits = new TraitController();
        QuestGenerator generator = new QuestGenerator(new FixedRandom(), traits);
        // Every name must equal what a generator fed an empty FixedRandom gives for the same rank
        // and STR.
        Assert.All(game.QuestManager, q => Assert.Equal(generator.Generate(q.Rank, traits.Str).Name, q.Name));
    }

    [Fact]
    public void QuestPopUpChoosesAnIdleKnightAndSendsHim()
    {
        using (Screen screen = new Screen().InGame())
        {
            Quest quest = screen.Game.QuestManager.First();
            IKnight[] knights = screen.Game.KnightsParty.ToArray();
            Assert.Contains(PopUp + "questChance: \"0%\"", screen.Run("click Quests/Quest0", "show"));
            // ChooseKnight sends the camera to the Knights room; after 1.1 seconds a portrait
            // click fills the popup and the chance becomes 100 minus the risk in percent.
            string shown = screen.Run("click Quests/PopUps/QuestPopUp/ChooseKnight", "wait 1.1", "click Knights/Knight0/Portrait", "show");
            Assert.Contains("Camera: camera at (0.0, -1000.0, -10.0)", shown);
            Assert.Contains(PopUp + "questChance: \"" + Chance(quest, knights[0]) + "\"", shown);

            // Clicking the popup's portrait clears the choice, so OK sends nobody and the quest
            // stays listed.
            shown = screen.Run("click Quests/PopUps/QuestPopUp/Portrait", "click Quests/PopUps/QuestPopUp/OK", "show");
            Assert.Contains(PopUp + "questChance: \"0%\"", shown);
            Assert.Contains(screen.Game.QuestManager, q => q.Id == quest.Id);

            // With Knight0 chosen again, OK closes the popup, drops the quest (three left, one
            // page) and marks him busy.
            shown = screen.Run("click Knights/Knight0/Portrait", "click Quests/PopUps/QuestPopUp/OK", "show");
            Assert.DoesNotContain("QuestPopUp(Clone)", shown);
            Assert.DoesNotContain(screen.Game.QuestManager, q => q.Id == quest.Id);
            Assert.Contains("Quests/Page: \"1/1\"", shown);
            Assert.Contains("Knights/Knight0/kinaInQuest: \"True\"", shown);

            Quest next = screen.Game.QuestManager.First();
            // A busy knight cannot be chosen: the chance stays 0% and the OK button is not shown
            // until an idle knight is picked.
            shown = screen.Run("click Quests/Quest0", "click Knights/Knight0/Portrait", "show");
            Assert.Contains(PopUp + "questChance: \"0%\"", shown);
            Assert.DoesNotContain(PopUp + "OK", shown);
            shown = screen.Run("click Knights/Knight1/Portrait", "show");
            Assert.Contains(PopUp + "questChance: \"" + Chance(next, knights[1]) + "\"", shown);
        }
    }

    [Fact]
    public void SentKnightsAreResolvedByTheNextTurn()
    {
        KnightsInc game = TestGame.New(new FixedRandom(0.5f));
        Knight winner = (Knight)game.KnightsParty.First();
        Knight loser = (Knight)game.KnightsParty.Last();
        winner.Smile = 2;
        Quest won = game.QuestManager.First();
        // Ok with no knight set changes nothing; the same popup then sends the winner with roll 1,
        // and a new one sends the loser with roll 0.
        IQuestPopUp popUp = game.CreateQuestPopUp(won, new CEventSlot<IKnight>(), new FixedRandom(1));
        popUp.Ok();
        Assert.Equal(4, game.QuestManager.AvailableQuests);
        Assert.Equal(2, game.KnightsParty.AvailableKnights);

        popUp.SetKnight(winner);
        popUp.Ok();
        popUp = game.CreateQuestPopUp(game.QuestManager.First(), new CEventSlot<IKnight>(), new FixedRandom(0));
        popUp.SetKnight(loser);
        popUp.Ok();
        Assert.DoesNotContain(game.QuestManager, q => q.Id == won.Id);
        Assert.Equal(2, game.QuestManager.AvailableQuests);
        Assert.Equal(0, game.KnightsParty.AvailableKnights);

        game.TurnController.Next();
        // A success adds the quest's reward as experience and one to Smile (2 to 3); a failure
        // gives no experience and ends the loser at Smile 2.
        Assert.Equal(won.Reward, winner.Experience);
        Assert.Equal(3, winner.Smile);
        Assert.Equal(0, loser.Experience);
        Assert.Equal(2, loser.Smile);
    }

    [Fact]
    public void XOrANewTurnClosesThePopUpWithoutSendingAnyone()
    {
        using (Screen screen = new Screen().InGame())
        {
            string shown = screen.Run("click Quests/Quest0", "click Knights/Knight0/Portrait", "click Quests/PopUps/QuestPopUp/X", "show");
            Assert.DoesNotContain("QuestPopUp(Clone)", shown);
            Assert.DoesNotContain("QuestReminder(Clone)", shown);
            Assert.Equal(4, screen.Game.QuestManager.AvailableQuests);
            Assert.Equal(2, screen.Game.KnightsParty.AvailableKnights);

            // Reopening a quest brings the reminder; a new turn, day 2, clears popup and reminder
            // alike.
            Assert.Contains("QuestReminder(Clone)", screen.Run("click Quests/Quest0", "show"));
            screen.Game.TurnController.Next();
            shown = screen.Run("wait 0.1", "show");
            Assert.Contains("absoluteDay: \"Day 2\"", shown);
            Assert.DoesNotContain("QuestPopUp(Clone)", shown);
            Assert.DoesNotContain("QuestReminder(Clone)", shown);
        }
    }

    [Fact]
    public void EveryTemplateFillsItsPlaceholders()
    {
        Walk walk = new Walk();
        TraitController traits = new TraitController();
        QuestGenerator generator = new QuestGenerator(walk, traits);
        List<string> unfilled = new List<string>();
        foreach (Trait trait in new[] { traits.Str, traits.Dex, traits.Int })
        {
            for (int rank = 0; rank < 5; rank++)
            {
                // For each trait and rank, 120 counts reach every template index below 120, and
                // Calls restarts per quest so later picks vary the same way each time.
                for (walk.Count = 0; walk.Count < 120; walk.Count++)
                {
                    walk.Calls = 0;
                    Quest quest = generator.Generate(rank, trait);
                    if ((quest.Name + quest.Desc).Contains("{") || !char.IsUpper(quest.Name[0]))
                    {
                        unfilled.Add(quest.Name + " | " + quest.Desc);
                    }
                }
            }
        }
        // Distinct lists each failing text once, however many counts produced it.
        Assert.Empty(unfilled.Distinct());
    }

    [Fact]
    public void RiskGrowsWithRankFallsWithHalfTheLevelAndOtherTraitClamped()
    {
        TraitController traits = new TraitController();
        // Compared to three decimal places, as the risk is a float.
        Assert.Equal(0.3f, Risk(0, 0, traits.Str, new Trait("STR", Color.white)), 3);
        Assert.Equal(0.8f, Risk(2, 0, traits.Str, traits.Dex), 3);
        Assert.Equal(0.3f, Risk(1, 100, traits.Int, traits.Int), 3);
        Assert.Equal(0.95f, Risk(4, 0, traits.Str, traits.Int), 3);
        Assert.Equal(0.05f, Risk(0, 2300, traits.Dex, traits.Dex), 3);
    }

    [Fact]
    public void RewardDoublesRoughlyByRank()
    {
        Trait str = new TraitController().Str;
        Assert.Equal(new[] { 20, 45, 90, 180, 360 }, Enumerable.Range(0, 5).Select(r => new Quest(r, "n", "d", "v", str).Reward));
    }

    [Fact]
    public void CustomFormatCapitalisesLowersAndLeavesOtherItems()
    {
        // T capitalises the first letter and L lowers the whole text; other items, the D3 integer
        // included, format as usual, and an empty string stays empty.
        string text = string.Format(new CustomStringFormat(), "{0:T}, {1:L}, {2}, {3:D3}, [{4:T}]", "lance", "THE Bold", "Plain", 7, "");
        Assert.Equal("Lance, the bold, Plain, 007, []", text);
    }

    [Fact]
    public void RemoveQuestTakesOnlyThatQuestOff()
    {
        QuestManager manager = new QuestManager(new FixedRandom(0.5f));
        // Four quests result here, so removing one leaves three; the second RemoveQuest, for a
        // quest never listed, must change nothing and not throw.
        manager.RefreshQuests(0, 0, 0);
        Quest removed = manager.ElementAt(1);
        manager.RemoveQuest(removed);
        manager.RemoveQuest(new Quest(0, "n", "d", "v", new TraitController().Str));
        Assert.Equal(3, manager.AvailableQuests);
        Assert.DoesNotContain(manager, q => q.Id == removed.Id);
    }

    private static float Risk(int rank, int experience, Trait questTrait, Trait knightTrait)
    {
        Knight knight = new Knight("Sir A, the B", knightTrait);
        knight.Experience = experience;
        return new Quest(rank, "n", "d", "v", questTrait).GetRisk(knight);
    }

    private static string Chance(IQuest quest, IKnight knight)
    {
        // Matches the popup's rounding; for example, a risk of 0.3 shows as 70%.
        return System.Math.Round(100 - quest.GetRisk(knight) * 100) + "%";
    }

    private static void AssertSlot(string shown, int slot, Quest quest)
    {
        // Rank is shown one-based in brackets, so rank 0 reads [1].
        string path = "Quests/Quest" + slot + "/";
        Assert.Contains(path + "QuestName: \"" + quest.Name + "\"", shown);
        Assert.Contains(path + "QuestDesc: \"" + quest.Desc + "\"", shown);
        Assert.Contains(path + "QuestRank: [" + (quest.Rank + 1) + "]", shown);
        Assert.Contains(path + "QuestReward: \"" + quest.Reward + "\"", shown);
    }

    /// <summary>
    /// Range gives Count modulo the range, so a loop over Count walks every template; from 60 on, each
    /// call of a quest adds one more, so a template's later picks (a gender, a word) take the other turn.
    /// </summary>
    private sealed class Walk : IRandom
    {
        public int Count;
        public int Calls;

        public float Value()
        {
            return 0.5f;
        }

        public int Range(int min, int max)
        {
            // Example, range 0 to 4: at Count 5 every call gives 1; at Count 65 the calls give 1,
            // 2, 3, 0, since Count / 60 = 1 lets Calls add one each time.
            return min + (Count + Count / 60 * Calls++) % (max - min);
        }
    }
}
