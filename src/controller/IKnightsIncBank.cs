/*
 * Bank contract: current funds, a funds-changed event carrying an int, and XML serialization.
 */
namespace controller
{
    public interface IKnightsIncBank
    {
        string SerializeToXml();
        IEventRegister<int> OnFundsChanged { get; }
        int Funds { get; }
    }
}
