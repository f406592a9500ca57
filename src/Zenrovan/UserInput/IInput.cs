/*
 * Input source: named buttons, named axes and the mouse position.
 */
using UnityEngine;

namespace Zenrovan.UserInput
{
    public interface IInput
    {
        bool GetButton(string name);

        float GetAxis(string name);

        Vector3 mousePosition { get; }
    }
}
