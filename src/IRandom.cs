/// <summary>
/// Random source contract: one float value and an integer drawn between two bounds.
/// </summary>
public interface IRandom
{
    float Value();
    int Range(int min, int max);
}
