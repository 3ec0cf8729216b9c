/// <summary>
/// Gives pooled objects a callback, OnObjectSpawn, to run when they are spawned.
/// </summary>
public interface IPooledObject
{
    void OnObjectSpawn();
}
