using Xunit;

public class SmokeTests
{
    [Fact]
    public void NewGameStartsOnDayOne()
    {
        using (Screen screen = new Screen().InGame())
        {
            Assert.Contains("Quests/NextTurn/absoluteDay: \"Day 1\"", screen.Show());
        }
    }
}
