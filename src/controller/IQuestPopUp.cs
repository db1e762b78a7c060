/*
 * Logical pop-up that can also be given the knight it concerns.
 */
using model;

namespace controller
{
    public interface IQuestPopUp : ILogicalPopUp
    {
        void SetKnight(IKnight kina);
    }
}
