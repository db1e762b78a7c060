/*
 * Extends the bank contract with a factory for a funds-change logical pop-up.
 */
namespace controller
{
    public interface IInternalKnightsIncBank : IKnightsIncBank
    {
        ILogicalPopUp CreateChangeFundsPopUp(int funds);
    }
}
