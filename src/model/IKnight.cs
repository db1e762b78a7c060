/*
 * Knight view model: names, trait, quest status, appearance and pay values, settable experience,
 * level and a level-up event.
 */
namespace model
{
	public interface IKnight : IViewModel
	{
        /// <summary>
        /// Unlike Salary, the fee depends on the day passed in.
        /// </summary>
        int Fee(IDay day);
        string Name { get; }
        string FirstName { get; }
		ITrait Trait { get; }
		bool InQuest { get; }
        int QuitFee { get; }
		int Helmet { get; }
		int Smile { get; }
		int Salary { get; }
		int Experience { get; set; }
        int Level { get; }
        IEventRegister<int> OnLeveledUp { get; }
	}
}
