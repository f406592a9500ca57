using UnityEngine;

namespace Zenrovan.Collections
{
    /// <summary>
    /// An asset holding a set of assets that gives out a random one and applies one to an object.
    /// </summary>
    public interface IAssetCollection
    {
        int Count { get; }

        object GetRandom();

        object GetRandom(System.Random random);

        void Apply(GameObject obj);
    }
}
