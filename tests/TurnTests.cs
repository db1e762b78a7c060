/*
 * Tests the turn cycle in two ways. One way is through a Screen that clicks named UI paths and
 * returns a text dump of what is shown. The other calls the KnightsInc model's turn controller and
 * event slots directly. Send puts a knight on the first quest with a fixed random roll, and these
 * tests expect a roll of 0.99 to succeed and 0 to fail. Most expected numbers come from the new
 * game's values: 40 funds, 40 weekly salary and 10 tax, so a weekly payment of 50.
 */
using System.Collections.Generic;
using System.Linq;
using controller;
using model;
using UnityEngine;
using Xunit;

public class TurnTests
{
    /// <summary>
    /// Clicks address popups under this path, while the show dump names the spawned instances with
    /// a "(Clone)" suffix.
    /// </summary>
    private const string Popups = "Quests/PopUps/";

    [Fact]
    public void NewGameStartsWithFortyGoldOnDayOneSevenDaysBeforePayday()
    {
        using (Screen screen = new Screen().InGame())
        {
            // The dump lists each widget as path: "value", and some lines also carry a hex color.
            string shown = screen.Show();
            Assert.Contains("Quests/NextTurn/absoluteDay: \"Day 1\"", shown);
            Assert.Contains("Quests/NextTurn/DaysLeftValue: \"7\"", shown);
            Assert.Contains("Quests/MoneyFlow/bankCurrentMoney: \"40\"", shown);
            Assert.Contains("Quests/MoneyFlow/bankCurrentTax: \"10\"", shown);
        }
    }

    [Fact]
    public void NextTurnWithIdleKnightsAsksFirst()
    {
        using (Screen screen = new Screen().InGame())
        {
            // Both starting knights are idle, so ending the turn asks for confirmation instead of
            // advancing the day.
            string asked = screen.Run("click Quests/NextTurn", "show");
            Assert.Contains("GenericOkCancelPopUp(Clone)/title: \"Are You Sure?\"", asked);
            Assert.Contains("There are still 2 idle knights", asked);

            // Cancel closes the confirmation and leaves the game on day 1.
            string cancelled = screen.Run("click " + Popups + "GenericOkCancelPopUp/Cancel", "show");
            Assert.DoesNotContain("GenericOkCancelPopUp(Clone)", cancelled);
            Assert.Contains("absoluteDay: \"Day 1\"", cancelled);

            string next = screen.Run("click Quests/NextTurn", "click " + Popups + "GenericOkCancelPopUp/OK", "show");
            Assert.Contains("absoluteDay: \"Day 2\"", next);
            Assert.Contains("DaysLeftValue: \"6\"", next);
        }
    }

    [Fact]
    public void NextTurnWithNoIdleKnightResolvesEveryQuestAndOkPaysTheReward()
    {
        using (Screen screen = new Screen().InGame())
        {
            IKnight[] knights = screen.Game.KnightsParty.ToArray();
            // With both knights on quests nobody is idle, so the turn ends with no confirmation
            // popup.
            IQuest won = Send(screen.Game, knights[0], 0.99f);
            Send(screen.Game, knights[1], 0f);

            string next = screen.Run("click Quests/NextTurn", "show");
            Assert.DoesNotContain("Are You Sure?", next);
            Assert.Contains("absoluteDay: \"Day 2\"", next);

            // A level-up popup comes before the results. Funds are still 40 here because the
            // reward is not paid while results are shown.
            string results = screen.Run("click " + Popups + "LevelUpPopUp/OK", "show");
            Assert.Contains("ResultsPopUp(Clone)/Page: \"1/2\"", results);
            Assert.Contains("Result0/questResult: \"Succeeded!\"", results);
            Assert.Contains("bankCurrentMoney: \"40\"", results);
            Assert.Contains("Result0/questResult: \"Failed!\"", screen.Run("click " + Popups + "ResultsPopUp/NextPage", "show"));

            // Confirming the results pays the reward. For a reward R, the summary shows "+R" and
            // money becomes 40 + R.
            string summary = screen.Run("click " + Popups + "ResultsPopUp/OK", "show");
            Assert.Contains("SummaryPopUp(Clone)/QuestsSucceeded: \"1\"", summary);
            Assert.Contains("SummaryPopUp(Clone)/QuestsFailed: \"1\"", summary);
            Assert.Contains("SummaryPopUp(Clone)/BeggingKnights: \"0\"", summary);
            Assert.Contains("SummaryPopUp(Clone)/MoneyDifference: \"+" + won.Reward + "\"", summary);
            Assert.Contains("bankCurrentMoney: \"" + (40 + won.Reward) + "\"", summary);
        }
    }

    [Fact]
    public void WeekBillFollowsTheSeventhDayAndGameOverReturnsToMenu()
    {
        using (Screen screen = new Screen().InGame())
        {
            // Each EndIdleDay advances one day. Six of them reach day 7 without a week bill.
            for (int day = 0; day < 6; day++)
            {
                EndIdleDay(screen);
            }
            Assert.DoesNotContain("WeekPopUp(Clone)", screen.Show());

            // The seventh end of day brings the bill: salary 40 plus tax 10 gives 50.
            EndIdleDay(screen);
            string week = screen.Show();
            Assert.Contains("WeekPopUp(Clone)/bankCurrentTotalSalary: \"40\"", week);
            Assert.Contains("WeekPopUp(Clone)/bankCurrentTax: \"10\"", week);
            Assert.Contains("WeekPopUp(Clone)/bankTotalPaymentValue: \"50\"", week);

            // Paying 50 out of 40 leaves -10, shown red, and game over is shown on Day 8. The tax
            // shown afterwards is 20.
            string over = screen.Run("click " + Popups + "WeekPopUp/OK", "show");
            Assert.Contains("GameOverPopUp(Clone)/absoluteDay: \"Day 8\"", over);
            Assert.Contains("bankCurrentMoney: \"-10\" #FF0000", over);
            Assert.Contains("bankCurrentTax: \"20\"", over);

            // Closing game over loads the main menu, and the test expects the saved "knightsParty"
            // key to be gone from PlayerPrefs.
            Assert.Contains("-- scene: mainMenu --", screen.Run("click " + Popups + "GameOverPopUp/OK"));
            Assert.False(PlayerPrefs.HasKey("knightsParty"));
        }
    }

    [Fact]
    public void MoneyFlowFollowsFundsAndWeeklyCost()
    {
        using (Screen screen = new Screen().InGame())
        {
            string start = screen.Show();
            Assert.Contains("bankCurrentMoney: \"40\" #00FF00", start);
            // The payment is red while funds of 40 cannot cover 50. After +10, funds equal 50 and
            // the color changes. Zero money is black and -1 is red.
            Assert.Contains("bankTotalPaymentValue: \"50\" #FF0000", start);

            ChangeFunds(screen, 10);
            Assert.Contains("bankTotalPaymentValue: \"50\" #059F00", screen.Show());
            ChangeFunds(screen, -50);
            Assert.Contains("bankCurrentMoney: \"0\" #000000", screen.Show());
            ChangeFunds(screen, -1);
            Assert.Contains("bankCurrentMoney: \"-1\" #FF0000", screen.Show());

            // One more knight raises salary from 40 to 60, so the payment becomes 70. It stays red
            // because funds are -1.
            screen.Game.KnightsParty.AddKnight();
            string hired = screen.Show();
            Assert.Contains("bankCurrentTotalSalary: \"60\"", hired);
            Assert.Contains("bankTotalPaymentValue: \"70\" #FF0000", hired);
        }
    }

    [Fact]
    public void NextFiresItsEventsInOrderWithTheNewDayReady()
    {
        KnightsInc game = TestGame.New();
        IInternalTurnController turn = (IInternalTurnController)game.TurnController;
        List<string> log = new List<string>();
        // Each listener logs its event with the day it sees. Turn start adds "ready" once all
        // knights are back and four quests are available.
        turn.OnTurnEnd.Register(CListeners.Make<IDay>(d => log.Add("end" + d.AbsoluteDay)));
        turn.OnNextTurn.Register(CListeners.Make<EndTurnResults>(r => log.Add("next" + Day(game))));
        turn.OnWeekEnd.Register(CListeners.Make<IDay>(d => log.Add("week" + d.AbsoluteDay)));
        turn.OnTurnStarted.Register(CListeners.Make(() => log.Add("start" + Day(game) + Ready(game))));

        IKnight kina = game.KnightsParty.First();
        Send(game, kina, 0f);
        for (int i = 0; i < 7; i++)
        {
            turn.Next();
        }

        // The first Next logs the end of day 0, then the next-turn event already on day 1, then a
        // start that is already ready.
        Assert.Equal(new[] { "end0", "next1", "start1ready" }, log.Take(3));
        // On the seventh call, week end fires after next-turn and before start, carrying the day 6
        // that ended. It fires only once across seven calls.
        Assert.Equal(new[] { "end6", "next7", "week6", "start7ready" }, log.Skip(log.Count - 4));
        Assert.Equal(7, log.Count(s => s.EndsWith("ready")));
        Assert.Single(log, s => s.StartsWith("week"));
    }

    [Fact]
    public void DayResultsPayTheRewardOnce()
    {
        KnightsInc game = TestGame.New();
        IKnight kina = game.KnightsParty.First();
        IQuest quest = Send(game, kina, 0.99f);
        EndTurnResults results = null;
        game.TurnController.OnNextTurn.Register(CListeners.Make<EndTurnResults>(r => results = r));

        game.TurnController.Next();
        // Experience is granted during Next, but funds stay at 40 until the results are confirmed.
        Assert.Equal(quest.Reward, kina.Experience);
        Assert.Equal(40, game.KnightsIncBank.Funds);

        results.Ok();
        // A second Ok on the same results must not pay again.
        results.Ok();
        Assert.Equal(40 + quest.Reward, game.KnightsIncBank.Funds);
    }

    [Theory]
    [InlineData(50, false)]
    [InlineData(49, true)]
    public void GameIsOverOnlyWhenThePaidBillLeavesFundsBelowZero(int funds, bool over)
    {
        KnightsInc game = TestGame.New(funds: funds);
        EndOfTheWeekResult bill = null;
        bool gameOver = false;
        game.OnWeekEnd.Register(CListeners.Make<EndOfTheWeekResult>(b => bill = b));
        game.OnGameOver.Register(CListeners.Make(() => gameOver = true));
        for (int i = 0; i < 7; i++)
        {
            game.TurnController.Next();
        }
        Assert.False(gameOver);

        bill.Ok();
        Assert.Equal(funds - 50, game.KnightsIncBank.Funds);
        Assert.Equal(over, gameOver);
    }

    /// <summary>
    /// Builds the popup for the first quest with a fresh knight slot and a fixed roll, sets the
    /// knight and confirms. It returns the quest so callers can read its reward.
    /// </summary>
    private static IQuest Send(KnightsInc game, IKnight kina, float roll)
    {
        IQuest quest = game.QuestManager.First();
        IQuestPopUp popUp = game.CreateQuestPopUp(quest, new CEventSlot<IKnight>(), new FixedRandom(roll));
        popUp.SetKnight(kina);
        popUp.Ok();
        return quest;
    }

    private static void EndIdleDay(Screen screen)
    {
        // Assumes an idle day shows confirmation, summary and new-knight popups in this order, and
        // closes each one.
        screen.Run("click Quests/NextTurn", "click " + Popups + "GenericOkCancelPopUp/OK",
                   "click " + Popups + "SummaryPopUp/OK", "click " + Popups + "NewKnightPopUp/Cancel");
    }

    /// <summary>
    /// Changes funds through the internal bank's change-funds popup, confirmed at once.
    /// </summary>
    private static void ChangeFunds(Screen screen, int amount)
    {
        ((IInternalKnightsIncBank)screen.Game.KnightsIncBank).CreateChangeFundsPopUp(amount).Ok();
    }

    private static int Day(KnightsInc game)
    {
        return game.TurnController.GetCurrentDay().AbsoluteDay;
    }

    private static string Ready(KnightsInc game)
    {
        // The turn counts as ready only if every knight is out of quests and exactly four quests
        // are available.
        bool ready = game.KnightsParty.All(k => !k.InQuest) && game.QuestManager.AvailableQuests == 4;
        return ready ? "ready" : "";
    }
}
