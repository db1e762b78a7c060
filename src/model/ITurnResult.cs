/*
 * Turn-result contract exposing only the succeeded-quest count.
 */
namespace model
{
    public interface ITurnResult
    {
        int SucceededQuests { get; }
    }   
}
