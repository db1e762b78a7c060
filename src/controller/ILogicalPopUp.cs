/*
 * Logical pop-up contract with a single confirming Ok action.
 */
namespace controller
{
    public interface ILogicalPopUp
    {
        void Ok();
    }
}
