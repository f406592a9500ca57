using UnityEngine;

namespace Zenrovan.Control
{
    /// <summary>
    /// A point that reports whether it touches something, what and where.
    /// </summary>
    public interface IContactControl
    {
        bool Contacting { get; }

        Transform Contact { get; }

        Vector3 ContactPoint { get; }
    }
}
