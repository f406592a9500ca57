namespace Zenrovan.Utility
{
    /// <summary>
    /// Called when a state has changed
    /// </summary>
    public delegate void StateChanged();
}
