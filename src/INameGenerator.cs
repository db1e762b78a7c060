/// <summary>
/// Contract for something that produces a new name string on each call.
/// </summary>
public interface INameGenerator
{
    string CreateNewName();
}
