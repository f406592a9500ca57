namespace Zenrovan.Events
{
    /// <summary>
    /// The lifecycle message that initializes an object.
    /// </summary>
    public enum InitializeMethod
    {
        AWAKE,
        START,
        ENABLE
    }

    /// <summary>
    /// The lifecycle message that deinitializes an object.
    /// </summary>
    public enum DeinitializeMethod
    {
        DISABLE,
        DESTROY
    }
}
