/*
 * Objects set up by an explicit Initialize call; Initialized tells whether it has run.
 */
namespace Zenrovan
{
    public interface IInitializable
    {
        bool Initialized { get; }

        void Initialize();
    }
}
