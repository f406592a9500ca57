/*
 * An empty marker component with no fields or methods.
 */
using UnityEngine;

namespace Zenrovan
{
    public class Destroy : MonoBehaviour
    {
    }
}
