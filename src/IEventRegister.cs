/// <summary>
/// Registration contracts: each generic register also inherits the argument-free Register, so one
/// object can accept listeners of both shapes.
/// </summary>
public interface IEventRegister
{
    void Register(IEventListener listener);
}

public interface IEventRegister<T> : IEventRegister
{
	void Register(IEventListener<T> listener);
}

public interface IEventRegister<T,K> : IEventRegister
{
	void Register(IEventListener<T,K> listener);
}

public interface IEventRegister<T,K,J> : IEventRegister
{
	void Register(IEventListener<T,K,J> listener);
}
