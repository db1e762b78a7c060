/*
 * Pop-up view contract exposing ok and cancel event slots.
 */
namespace view
{
    public interface IPopUp
    {
        CEventSlot OnOk { get; }
        CEventSlot OnCancel { get; }
    }
}
