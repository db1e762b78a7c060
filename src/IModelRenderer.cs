/// <summary>
/// Contract for a renderer that is handed a view model and exposes it back.
/// </summary>
public interface IModelRenderer
{
    void SetModel(IViewModel model);
    IViewModel Model { get; }
}
