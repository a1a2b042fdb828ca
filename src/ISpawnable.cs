/// <summary>
/// Components of a pooled ObjectFactory instance that want to know when the instance is spawned
/// and when it goes back to the pool.
/// </summary>
public interface ISpawnable
{
	void OnSpawn();
	void OnRecycle();
}
