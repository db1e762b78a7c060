/*
 * View model for a finished quest attempt: its knight, quest, reward, success flag and a Finish
 * step.
 */
using model;

namespace controller
{
    public interface IQuestSolver : IViewModel
    {
        bool Result { get; }
        IKnight Knight { get; }
        IQuest Quest { get; }
        int Reward { get;}
        void Finish();
    }
}
