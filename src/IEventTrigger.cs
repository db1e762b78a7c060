/// <summary>
/// Trigger contracts for zero to three typed arguments, the firing side of the listener interfaces.
/// </summary>
public interface IEventTrigger
{
	void Trigger();
}

public interface IEventTrigger<T>
{
	void Trigger(T val);
}

public interface IEventTrigger<T, K>
{
    void Trigger(T val, K val2);
}

public interface IEventTrigger<T, K, J>
{
    void Trigger(T val, K val2, J val3);
}
