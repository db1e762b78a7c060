/*
 * Read-only day contract: weekday, week, absolute day, days remaining and tax.
 */
namespace model
{
	public interface IDay
	{
		int DayOfTheWeek { get; }
		int Week { get; }
		int AbsoluteDay { get; }
		int DaysRemaining { get; }
		int Tax { get; }
	}
}
