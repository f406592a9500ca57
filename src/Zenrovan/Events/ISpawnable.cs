namespace Zenrovan.Events
{
    /// <summary>
    /// An object told when it has been spawned into the scene.
    /// </summary>
    public interface ISpawnable
    {
        void OnSpawn();
    }
}
