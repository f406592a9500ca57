using System;
using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// A state of a BlockController; each state sets the block's bodies as it needs them.
    /// </summary>
    [Serializable]
    public abstract class BaseBlockState
    {
        protected BlockController block;

        public virtual void Initialize(BlockController block)
        {
            this.block = block;
        }

        public virtual void Enter()
        {
        }

        public virtual void Exit()
        {
        }

        public virtual void IntervalUpdate()
        {
        }

        public virtual void NewUpdate()
        {
        }

        public virtual void OnDestroy()
        {
            block.OnDestroyBlock();
        }

        protected void SetKinematic(bool kinematic)
        {
            foreach (Rigidbody2D body in block.GetComponentsInChildren<Rigidbody2D>(true))
            {
                body.isKinematic = kinematic;
            }
        }
    }

    /// <summary>
    /// Held: the bodies are kinematic and still, the UI control shows, and a pointer drag moves the block.
    /// </summary>
    [Serializable]
    public class BlockSelectedState : BaseBlockState
    {
        private Rigidbody2D rBody, mirrorRBody;
        private bool dragging;
        private bool deselectPending;

        public void Initialize(BlockController block, Rigidbody2D rBody, Rigidbody2D mirrorRBody)
        {
            Initialize(block);
            this.rBody = rBody;
            this.mirrorRBody = mirrorRBody;
        }

        public override void Enter()
        {
            foreach (Rigidbody2D body in new[] { rBody, mirrorRBody })
            {
                if (body)
                {
                    body.isKinematic = true;
                    body.velocity = Vector2.zero;
                    body.angularVelocity = 0;
                }
            }
            block.UIControlTransform.gameObject.SetActive(true);
        }

        public override void Exit()
        {
            block.UIControlTransform.gameObject.SetActive(false);
            dragging = false;
            deselectPending = false;
        }

        public override void NewUpdate()
        {
            // A gamepad has no pointer to follow; its moves come through OnMove.
            if (dragging && !CursorController.UsingController)
            {
                Camera camera = Camera.main;
                Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition - new Vector3(0, 0, camera.transform.position.z));
                block.transform.position = new Vector3(point.x, point.y, block.transform.position.z);
            }
            else if (deselectPending && !dragging)
            {
                block.OnDeselect();
            }
        }

        public void OnBeginDrag()
        {
            dragging = true;
        }

        public void OnEndDrag()
        {
            dragging = false;
        }

        public void AutoDeselect()
        {
            deselectPending = true;
        }

        public void CancelDeselect()
        {
            deselectPending = false;
        }
    }

    /// <summary>
    /// Placed: the bodies fall under physics and the block checks its stability at each interval.
    /// </summary>
    [Serializable]
    public class BlockUnselectedState : BaseBlockState
    {
        public override void Enter()
        {
            SetKinematic(false);
        }

        public override void IntervalUpdate()
        {
            block.CheckBlockStability();
        }
    }

    /// <summary>
    /// Rewinding: the bodies are kinematic while the recording moves them.
    /// </summary>
    [Serializable]
    public class BlockRewindingState : BaseBlockState
    {
        public override void Enter()
        {
            SetKinematic(true);
        }
    }

    /// <summary>
    /// A hint: kinematic and faded in; destroyed, it only leaves the list.
    /// </summary>
    [Serializable]
    public class BlockHintState : BaseBlockState
    {
        public override void Enter()
        {
            SetKinematic(true);
            block.HintBlockFadeIn();
        }

        public override void OnDestroy()
        {
            block.OnDestroyHint();
        }
    }
}
