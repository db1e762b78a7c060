/// <summary>
/// Listener contracts for zero to three typed arguments, each pairing a Call method with an IsValid
/// flag.
/// </summary>
public interface IEventListener
{
    void Call();
    bool IsValid { get; }
}

public interface IEventListener<T>
{
    void Call(T val);
    bool IsValid { get; }
}

public interface IEventListener<T,K>
{
    void Call(T val, K val2);
    bool IsValid { get; }
}

public interface IEventListener<T,K,J>
{
    void Call(T val, K val2, J val3);
    bool IsValid { get; }
}
