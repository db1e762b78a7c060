/*
 * Internal quest-manager contract for removing a quest and refreshing quests from an offset and
 * levels.
 */
using model;

namespace controller
{
    public interface IInternalQuestManager : IQuestManager
    {
        void RemoveQuest(IQuest quest);
        void RefreshQuests(int offset, params int[] levels);
    }
}
