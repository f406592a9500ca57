/*
 * Interfaces for custom EventSystem events. A component implementing one can receive confirm,
 * dismiss, block swap and block rotate calls, the last two also carrying a GameObject or an axis
 * value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zenrovan.UserInput
{
    // Sent by the game's input module through ExecuteEvents.

    public interface IConfirmButtonHandler : IEventSystemHandler
    {
        void OnConfirmButton(BaseEventData eventData);
    }

    public interface IDismissButtonHandler : IEventSystemHandler
    {
        void OnDismissButton(BaseEventData eventData);
    }

    public interface ISwapBlockHandler : IEventSystemHandler
    {
        void OnSwapBlock(BaseEventData eventData, GameObject nextBlockButton);
    }

    public interface IRotateBlockHandler : IEventSystemHandler
    {
        void OnRotateBlock(BaseEventData eventData, float axisData);
    }
}
