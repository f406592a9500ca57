/*
 * Drives one placeable block in a grid puzzle with a mirrored twin body, covering spawning,
 * dragging, keyboard or controller movement, rotation, collision sounds, settling checks and
 * dissolving. Each instance registers in a shared static list, and static helpers use that list to
 * test whether every block has settled, to hide all blocks and to pick the next block for
 * navigation. Update calls and most input are handed to the current state object: selected,
 * unselected, rewinding or hint. State changes go through ChangeState, which never leaves the hint
 * state. A periodic CheckBlockStability call compares poses between calls, checks for overlaps
 * once the block settles, and dissolves a settled block that rests off its slot.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Zenrovan.Animations;
using Zenrovan.Audio;
using Zenrovan.Collections.InventorySystem;
using System.Collections;
using Zenrovan.Utility;
using Zenrovan.FauxPhysics.Triggers;
using System.Collections.Generic;
using Zenrovan.UserInput;
using System.Linq;
using Zenrovan.AnalyticData;
using Zenrovan.Events;
using Zenrovan.Recording;
using Zenrovan.FauxPhysics;

namespace Zenrovan
{
    /// <summary>
    /// Input handlers arrive through Unity's event interfaces. Most of them act only in the
    /// selected or unselected state, so the current state decides what a button or move does.
    /// </summary>
    public  class BlockController : FastBehaviour, ISpawnable, IMoveHandler, IRotateBlockHandler, IConfirmButtonHandler, IDismissButtonHandler, ISwapBlockHandler, IDropHandler
    {
        // Grid bounds
        public const float GridMaxY = 7.13f;
        /// <summary>
        /// The X bounds and the lower Y bound are static fields and can be changed at runtime; the
        /// upper Y bound is a constant. Rows sit GridStepSize apart, with an extra
        /// GridMirrorLineSize gap where the path crosses y = 0.
        /// </summary>
        public static float GridMaxX = 9f;
        public static float GridMinX = -9f;
        public static float GridMinY = -7.13f;
        public const float GridStepSize = 2f;
        public const float GridMirrorLineSize = 0.26f;
        /// <summary>
        /// Registry of live blocks shared by every instance. Awake adds to it, OnDestroyBlock and
        /// OnDestroyHint remove from it, and AllBlocksStable removes entries Unity has destroyed.
        /// </summary>
        private static List<BlockController> controllers = new List<BlockController>();
        [HideInInspector]
        public MatchTarget matchTarget;

        // Export details
        [Tooltip("The block type")]
        [SerializeField]
        private BlockBehaviour blockType;

        /// <summary>
        /// Measured in degrees. It is compared against Mathf.DeltaAngle and Quaternion.Angle, and
        /// against a block's distance from the nearest multiple of 90 degrees.
        /// </summary>
        [SerializeField]
        [Tooltip("The max rotation from a right angle that the block can sit at")]
        private float rotationErrorThreshold = 10;
        /// <summary>
        /// Compared against squared distances in the stability and threshold checks. IsUnstable
        /// also compares it directly against the block's x offset from an odd coordinate.
        /// </summary>
        [Tooltip("The max rotation from a right angle that the block can sit at")]
        [SerializeField]
        private float positionErrorThreshold = 0.1f;

        [Tooltip("The dissolve sound effects to play")]
        [SerializeField]
        private AudioCollection dissolveAudio;
        [Tooltip("The destroy sound effects to play")]
        [SerializeField]
        private AudioCollection destroyeAudio;

        [Tooltip("Blocks Inventory")]
        [SerializeField]
        private Inventory inventory;

        [Tooltip("PrefabConnection for this block")]
        [SerializeField]
        private PrefabConnection prefabConnection;

        [Tooltip("Missplacement Analytics data")]
        [SerializeField]
        private CustomAnalytics missplacementAnalytics;
        [Tooltip("Rotations Analytics data")]
        [SerializeField]
        private CustomAnalytics rotationsAnalytics;

        [SerializeField]
        [Tooltip("The error object to display")]
        private GameObject originalErrorState;
        [Tooltip("The error object to display")]
        [SerializeField]
        private GameObject mirrorErrorState;
        [SerializeField]
        [Tooltip("Block sprite renderer")]
        private SpriteRenderer blockRenderer;
        [Tooltip("Mirrored block sprite renderer")]
        [SerializeField]
        private SpriteRenderer mirroredRenderer;

        [Tooltip("MirrorTransform component on mirrored block")]
        [SerializeField]
        private MirrorTransform mirrorTransform;

        [Tooltip("Material for dissolve effect")]
        [SerializeField]
        private Material dissolveMaterial;

        [Tooltip("CrossPlatformUserInput for snapping the block to user finger on spawn")]
        [SerializeField]
        private CrossPlatformUserInput userInput;

        [Tooltip("UI Control Transform")]
        [SerializeField]
        private Transform uiControlTransform;

        [SerializeField]
        [Tooltip("DotweenRotation for rotating clockwise")]
        private DotweenRotation rotateClockwise;
        [Tooltip("DotweenRotation for rotating anti-clockwise")]
        [SerializeField]
        private DotweenRotation rotateAntiClockwise;

        [SerializeField]
        [Tooltip("The collection of sounds to play when we collide")]
        private AudioCollection collisionSounds;
        [SerializeField]
        [Tooltip("The options to use for collision sounds")]
        private AudioSetting collisionAudioSetting;
        /// <summary>
        /// A collision of this force or more plays at volume 1. Weaker hits scale down linearly
        /// from there.
        /// </summary>
        [SerializeField]
        [Tooltip("The force that triggers full volume sounds")]
        private float fullVolumeForce = 10;

        [SerializeField]
        [Tooltip("Methods to invoke when spawned")]
        private UnityEvent onSpawned;

        [Tooltip("Methods to invoke when destroyed")]
        [SerializeField]
        private UnityEvent onDestroy;

        [SerializeField]
        [Tooltip("Methods to invoke when deselected")]
        private UnityEvent onDeselect;

        // Internal Variables
        private static Vector3 spawnPosition;

        /// <summary>
        /// rBody is the block's own body. mirrorRBody is the second Rigidbody2D found under the
        /// block and stays null when there is only one.
        /// </summary>
        private Rigidbody2D rBody, mirrorRBody;
        private Destroy destroy;
        private Animator animator;
        private DotweenAnimator dotweenAnimator;
        private Trigger[] triggers;
        /// <summary>
        /// Result of the last stability sample. IsUnstable and IsStable both read it.
        /// </summary>
        private bool isSleeping;
        /// <summary>
        /// Set once by ForceDissolve so the dissolve setup and trigger run only one time.
        /// </summary>
        private bool dead;

        /// <summary>
        /// Pose from the previous CheckBlockStability call. The next call measures movement against
        /// it.
        /// </summary>
        private Vector3 previousPosition;
        private float previousRotation;
        private Vector3 previousMirroredPosition;
        private float previousMirroredRotation;
        private ComponentSnapshot componentSnapshot;

        private ParticleSystem originalErrorStateParticleSystem;
        private ParticleSystem mirrorErrorStateParticleSystem;

        private GameObject eventTriggerObject;

        /// <summary>
        /// The block type reported through BlockType.
        /// </summary>
        public enum BlockBehaviour
        {
            Mirrored,
            Linked,
            Inverse
        }

        // State Related Stuff

        private BaseBlockState currentState;
        /// <summary>
        /// State objects are serialized and get their owner through Initialize in Awake.
        /// currentState always points at one of these four.
        /// </summary>
        [SerializeField]
        private BlockSelectedState blockSelectedState;
        [SerializeField]
        private BlockUnselectedState blockUnselectedState;
        [SerializeField]
        private BlockRewindingState blockRewindingState;
        [SerializeField]
        private BlockHintState blockHintState;

        /// <summary>
        /// Prunes destroyed entries first, walking backwards so RemoveAt does not skip items. It
        /// then returns false at the first block that is not stable, and true when the list is
        /// empty.
        /// </summary>
        public static bool AllBlocksStable
        {
            get
            {
                //remove any destroyed entries
                for (int i = controllers.Count - 1; i >= 0; i--)
                {
                    if (controllers[i] == null)
                        controllers.RemoveAt(i);
                }

                for (var i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i] != null)
                    {
                        if (!controllers[i].IsStable())
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Finds the first registered block whose body is kinematic and returns the GameObjects of
        /// every Rigidbody2D under it, the mirror included. Returns null when no block is
        /// kinematic, so intersection tests then ignore nothing.
        /// </summary>
        public List<GameObject> IgnoreList
        {
            get
            {
                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i] != null)
                    {
                        if (controllers[i].rBody)
                        {
                            if (controllers[i].rBody.isKinematic)
                                return controllers[i].GetComponentsInChildren<Rigidbody2D>().Select(item => item.gameObject).ToList();
                        }
                        else
                        {
                            Debug.LogWarning(controllers[i].name + " does not have a rigidbody component");
                        }
                    }
                }
                return null;
            }
        }

        public bool IsSelected
        {
            // Compares by reference against the serialized selected state object.
            get { return currentState == blockSelectedState; }
        }
        public BlockBehaviour BlockType
        {
            get { return blockType; }
        }
        public Inventory Inventory
        {
            get { return inventory; }
        }
        public PrefabConnection PrefabConnection
        {
            get { return prefabConnection; }
        }
        public GameObject OriginalErrorState
        {
            get { return originalErrorState; }
        }
        public GameObject MirrorErrorState
        {
            get { return mirrorErrorState; }
        }
        public SpriteRenderer BlockRenderer
        {
            get { return blockRenderer; }
        }
        public SpriteRenderer MirroredRenderer
        {
            get { return mirroredRenderer; }
        }
        public MirrorTransform MirrorTransform
        {
            get { return mirrorTransform; }
        }
        public Transform UIControlTransform
        {
            get { return uiControlTransform; }
        }
        public UnityEvent OnDestroyEvent
        {
            get { return onDestroy; }
        }
        public static List<BlockController> AllBlockControllers
        {
            get { return controllers; }
        }

        // Unity Lifecycle
        void Awake()
        {
            // Awake only reads components and does not check them for null. originalErrorState and
            // a child EventTrigger must exist, or Awake throws before the block registers.
            rBody = GetComponent<Rigidbody2D>() as Rigidbody2D;
            destroy = GetComponent<Destroy>();
            animator = GetComponent<Animator>();
            triggers = GetComponentsInChildren<Trigger>(true);
            componentSnapshot = GetComponent<ComponentSnapshot>();
            originalErrorStateParticleSystem = originalErrorState.GetComponent<ParticleSystem>();
            eventTriggerObject = GetComponentInChildren<EventTrigger>(true).gameObject;
            dotweenAnimator = GetComponent<DotweenAnimator>();
            if (mirrorErrorState != null)
            {
                mirrorErrorStateParticleSystem = mirrorErrorState.GetComponent<ParticleSystem>();
            }
            // The inactive flag is true so the mirror body is found even while OnMirrorExited has
            // disabled it.
            Rigidbody2D[] bodies = GetComponentsInChildren<Rigidbody2D>(true);
            if (bodies.Length > 1)
            {
                mirrorRBody = bodies[1];
            }

            // The block is registered before states are set up. The selected state alone gets the
            // bodies, because it drives dragging.
            controllers.Add(this);
            blockSelectedState.Initialize(this, rBody, mirrorRBody);
            blockUnselectedState.Initialize(this);
            blockRewindingState.Initialize(this);
            blockHintState.Initialize(this);
            // Every block starts selected, and Enter is called directly because ChangeState would
            // ignore a switch into the state already current.
            currentState = blockSelectedState;
            currentState.Enter();
        }

        protected override void IntervalUpdate()
        {
            currentState.IntervalUpdate();
        }

        protected override void NewUpdate()
        {
            currentState.NewUpdate();
        }

        void OnDestroy()
        {
            currentState.OnDestroy();
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // Only collisions with objects on the block's own layer that hit harder than 1 make a
            // sound.
            if (collision.gameObject.layer == gameObject.layer && collision.GetForce(rBody, null) > 1)
            {
                // For example, with fullVolumeForce 10, a force of 5 gives volume 0.5 and a force
                // of 25 clamps to 1.
                float volumeMultiplier = Mathf.Clamp01(collision.GetForce(rBody, null) / fullVolumeForce);
                AudioSource source = Singleton<AudioManager>.Instance.PlayWorldAudio(collisionSounds.RandomClip, transform.position, collisionAudioSetting);
                // PlayWorldAudio can return null, in which case no volume is set.
                if (source != null)
                {
                    source.volume = volumeMultiplier;
                }
            }
        }

        public static void HideAllBlocks()
        {
            // Clears the Showing flag on every registered block. GetNextBlock treats blocks
            // without that flag as absent.
            for (int i = 0; i < controllers.Count; i++)
            {
                controllers[i].animator.SetBool("Showing", false);
            }
        }

        /// <summary>
        /// Unregisters the block, returns its prefab item to the inventory, fires the destroy
        /// event, and then refreshes hints with the block already gone from the list.
        /// </summary>
        public void OnDestroyBlock()
        {
            controllers.Remove(this);

            inventory.AddItem(prefabConnection);
            onDestroy.Invoke();
            HintsManager.UpdateHintsStatus();
        }

        /// <summary>
        /// Hint blocks only leave the registry. Nothing goes back to the inventory and no events
        /// fire.
        /// </summary>
        public void OnDestroyHint()
        {
            controllers.Remove(this);
        }

        /// <summary>
        /// Sets the state directly because ChangeState cannot leave the hint state. Once here,
        /// OnDeselect and ChangeState both do nothing.
        /// </summary>
        public void SetAsHint()
        {
            currentState = blockHintState;
            currentState.Enter();
        }

        public void HintBlockFadeIn()
        {
            animator.SetBool("HintBlockFadeIn", true);
        }

        public void HintBlockFadeOut()
        {
            animator.SetBool("HintBlockFadeIn", false);
        }

        /// <summary>
        /// Shows the mirror body and fades it in. A hint block keeps its mirror body active but
        /// skips the fade-in.
        /// </summary>
        public void OnMirrorEntered()
        {
            if (mirrorRBody != null)
            {
                mirrorRBody.gameObject.SetActive(true);
            }
            if (currentState != blockHintState)
            {
                animator.SetBool("MirrorBlockFadeIn", true);
            }
        }

        public void OnMirrorExited()
        {
            if (mirrorRBody != null)
            {
                mirrorRBody.gameObject.SetActive(false);
            }
            animator.SetBool("MirrorBlockFadeIn", false);
        }

        /// <summary>
        /// A kinematic body is skipped here, so only a body under physics can dissolve this way.
        /// ForceDissolve skips the kinematic check.
        /// </summary>
        public void TryDissolve()
        {
            if (!rBody.isKinematic)
            {
                ForceDissolve();
                dissolveAudio.PlayRandomClip();
            }
        }

        /// <summary>
        /// Swaps both renderers to the shared dissolve material before triggering the animation.
        /// The mirror is also set to about 59% opacity (150/255).
        /// </summary>
        public void ForceDissolve()
        {
            if (dead)
            {
                return;
            }

            dead = true;
            if (blockRenderer != null)
                blockRenderer.sharedMaterial = dissolveMaterial;
            if (mirroredRenderer != null)
            {
                mirroredRenderer.sharedMaterial = dissolveMaterial;
                mirroredRenderer.color = new Color(1, 1, 1, 150 / 255f);
            }

            animator.SetTrigger("Dissolve");
        }

        /// <summary>
        /// Fires the given global event only when the body is not kinematic.
        /// </summary>
        public void TryInvokeDeselectionEvent(GlobalEvent ev)
        {
            if (!rBody.isKinematic)
            {
                ev.InvokeGlobal();
            }
        }

        /// <summary>
        /// Deselects only while the body is kinematic, so a block already under physics is not
        /// switched again.
        /// </summary>
        public void TryDeselect()
        {
            if (rBody.isKinematic)
            {
                OnDeselect();
            }
        }

        public void TryDismiss()
        {
        }

        public void TryDestroy()
        {
            TryDestroyWithoutSound();
        }

        /// <summary>
        /// Destroying the GameObject leads Unity to call OnDestroy, which passes cleanup to the
        /// current state.
        /// </summary>
        public void TryDestroyWithoutSound()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Only active triggers are tested. The first overlap rewinds the block and counts a single
        /// misplacement, and the loop then stops.
        /// </summary>
        public void CheckIntersecting()
        {
            for (int i = 0; i < triggers.Length; i++)
            {
                if (!triggers[i].gameObject.activeSelf)
                    continue;

                if (triggers[i].IsIntersecting(IgnoreList))
                {
                    DismissBlock();
                    missplacementAnalytics.Increment(1);
                    break;
                }
            }
            // With a controller, a block left outside the grid bounds is also sent back, whether
            // or not it overlapped anything.
            if (CursorController.UsingController)
            {
                if (!IsInGrid())
                {
                    DismissBlock();
                }
            }
        }

        /// <summary>
        /// Both calls go to the selected state object whatever the current state is.
        /// </summary>
        public void AutoDeselect()
        {
            blockSelectedState.AutoDeselect();
        }

        public void CancelDeselect()
        {
            blockSelectedState.CancelDeselect();
        }

        /// <summary>
        /// Goes through ChangeState, so it does nothing while the block is a hint.
        /// </summary>
        public void OnSelect()
        {
            ChangeState(blockSelectedState);
        }

        /// <summary>
        /// The deselect event fires before the state changes to unselected, and never for a hint
        /// block.
        /// </summary>
        public void OnDeselect()
        {
            if (currentState == blockHintState)
            {
                return;
            }
            onDeselect.Invoke();
            ChangeState(blockUnselectedState);
        }

        /// <summary>
        /// Tints the error particles red for an error and white otherwise by changing the
        /// color-over-lifetime module. The module is a handle into the particle system, so
        /// assigning its color takes effect without writing the module back.
        /// </summary>
        public void SetOriginalErrorState(bool error)
        {
            ParticleSystem.ColorOverLifetimeModule module = originalErrorStateParticleSystem.colorOverLifetime;
            module.color = error ? Color.red : Color.white;
        }

        /// <summary>
        /// The mirror particle system is optional, so a block without it returns early.
        /// </summary>
        public void SetMirrorErrorState(bool error)
        {
            if (!mirrorErrorStateParticleSystem)
            {
                return;
            }
            ParticleSystem.ColorOverLifetimeModule module = mirrorErrorStateParticleSystem.colorOverLifetime;
            module.color = error ? Color.red : Color.white;
        }

        /// <summary>
        /// With a pointer, a synthetic pointer-down picks the block up, and the block moves under
        /// the pointer at its own depth. With a controller, the block goes to the shared spawn
        /// position or a grid corner. Both paths then start a drag and select the block in the
        /// EventSystem.
        /// </summary>
        public void OnSpawn()
        {
            if (!CursorController.UsingController)
            {
                PointerEventData eventData = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(gameObject, eventData, ExecuteEvents.pointerDownHandler);
                // drag them in place
                Vector3 dragPoint = Camera.main.ScreenToWorldPoint(userInput.mousePosition - new Vector3(0, 0, Camera.main.transform.position.z));
                transform.position = new Vector3(dragPoint.x, dragPoint.y, transform.position.z);
            }
            else
            {
                // The static spawnPosition is shared by all blocks and counts as unset while it
                // equals zero. OnSwapBlock sets it, and it is cleared after one use. Without it,
                // the block starts at the top-right corner, or at the bottom-left when the camera
                // is turned past 150 degrees.
                if (spawnPosition == Vector3.zero)
                {
                    bool rotatedWorld = Camera.main.transform.localEulerAngles.z > 150;
                    if (rotatedWorld)
                    {
                        spawnPosition = new Vector3(GridMinX, GridMinY, 0);
                    }
                    else
                    {
                        spawnPosition = new Vector3(GridMaxX, GridMaxY, 0);
                    }
                }
                transform.position = spawnPosition;
                spawnPosition = Vector3.zero;

                OriginalErrorState.SetActive(false);
                if (MirrorErrorState != null)
                {
                    MirrorErrorState.SetActive(false);
                }
                // Switching to unselected first makes the move back to selected run Exit and
                // Enter, which a direct same-state change would skip.
                ChangeState(blockUnselectedState);
                ChangeState(blockSelectedState);
            }
            OnBeginDrag();

            onSpawned.Invoke();
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        IEnumerator MoveToSpawnPosition()
        {
            yield return null;
            transform.position = spawnPosition;
            spawnPosition = Vector3.zero;
        }

        /// <summary>
        /// Deselects, records the component snapshot, and disables the EventTrigger child so the
        /// block takes no more pointer input. It also stops coroutines on a MatchTarget attached to
        /// the block.
        /// </summary>
        public void Lock()
        {
            OnDeselect();
            if (componentSnapshot != null)
            {
                componentSnapshot.Record();
            }

            eventTriggerObject.SetActive(false);

            MatchTarget localTarget = GetComponent<MatchTarget>();
            if (localTarget != null)
            {
                localTarget.StopAllCoroutines();
            }
        }

        /// <summary>
        /// Restores the recorded snapshot, turns input back on, and returns the block to the
        /// unselected state.
        /// </summary>
        public void Rewind()
        {
            if (componentSnapshot != null)
            {
                componentSnapshot.Rewind();
            }

            eventTriggerObject.SetActive(true);

            ChangeState(blockUnselectedState);
        }

        public void PreRewind()
        {
            ChangeState(blockRewindingState);
        }

        /// <summary>
        /// Meant to be called repeatedly. Each call compares against the pose stored by the call
        /// before, so the first call after spawning compares against a zero pose.
        /// </summary>
        public void CheckBlockStability()
        {
            bool nowSleeping = false;
            // The block counts as settled only if it is not kinematic and neither it nor its
            // mirror moved more than the thresholds since the previous call. Position is compared
            // as a squared distance, so the 0.1 threshold allows about 0.316 units of movement.
            // The angle difference is the shortest one, so a turn across 0/360 counts as small.
            if (rBody.isKinematic || (Mathf.Abs(Mathf.DeltaAngle(previousRotation, transform.eulerAngles.z)) > rotationErrorThreshold || (transform.position - previousPosition).sqrMagnitude > positionErrorThreshold ||
            (mirrorRBody &&
            (Mathf.Abs(Mathf.DeltaAngle(previousMirroredRotation, mirrorRBody.transform.eulerAngles.z)) > rotationErrorThreshold || (mirrorRBody.transform.position - previousMirroredPosition).sqrMagnitude > positionErrorThreshold))))
            {
                nowSleeping = false;
            }
            else
            {
                nowSleeping = true;
            }

            // The stored pose is updated after the comparison, so each call measures movement
            // since the previous call only.
            previousPosition = transform.position;
            previousRotation = transform.eulerAngles.z;
            if (mirrorRBody)
            {
                previousMirroredPosition = mirrorRBody.transform.position;
                previousMirroredRotation = mirrorRBody.transform.eulerAngles.z;
            }

            // The overlap check runs only when the block goes from moving to settled, not on every
            // settled sample.
            if (!isSleeping && nowSleeping)
            {
                CheckIntersectingIfNotSelected();
            }

            // isSleeping must be updated before IsUnstable reads it. The mirror body is tested
            // only while its GameObject is active.
            isSleeping = nowSleeping;
            if (IsUnstable(rBody) || (mirrorRBody && mirrorRBody.gameObject.activeSelf && IsUnstable(mirrorRBody)))
            {
                TryDissolve();
            }
        }

        /// <summary>
        /// The threshold is compared against the squared distance, matching the stability check.
        /// </summary>
        public bool IsPositionWithinErrorThreshold(Vector3 position)
        {
            return (transform.position - position).sqrMagnitude <= positionErrorThreshold;
        }

        /// <summary>
        /// Without a mirror transform, only the block's own position is checked. With one, both
        /// positions must be within the threshold.
        /// </summary>
        public bool IsPositionWithinErrorThreshold(Vector3 position, Vector3 mirrorPosition)
        {
            if (MirrorTransform == null)
            {
                return IsPositionWithinErrorThreshold(position);
            }
            else
            {
                return IsPositionWithinErrorThreshold(position) && (MirrorTransform.transform.position - mirrorPosition).sqrMagnitude <= positionErrorThreshold;
            }
        }

        /// <summary>
        /// Uses the full 3D angle between the rotations in degrees.
        /// </summary>
        public bool IsRotationWithinErrorThreshold(Quaternion rotation)
        {
            return Quaternion.Angle(transform.rotation, rotation) <= rotationErrorThreshold;
        }

        public bool IsHint()
        {
            return currentState == blockHintState;
        }

        // Events
        public void OnBeginDrag()
        {
            blockSelectedState.OnBeginDrag();
        }

        public void OnEndDrag()
        {
            blockSelectedState.OnEndDrag();
        }

        /// <summary>
        /// With the camera turned past 150 degrees, each direction is flipped so the input matches
        /// what the player sees on screen.
        /// </summary>
        public void OnMove(AxisEventData eventData)
        {
            bool rotatedWorld = Camera.main.transform.localEulerAngles.z > 150;
            if (rotatedWorld)
            {
                switch (eventData.moveDir)
                {
                    case MoveDirection.Up:
                        eventData.moveDir = MoveDirection.Down;
                        break;
                    case MoveDirection.Down:
                        eventData.moveDir = MoveDirection.Up;
                        break;
                    case MoveDirection.Left:
                        eventData.moveDir = MoveDirection.Right;
                        break;
                    case MoveDirection.Right:
                        eventData.moveDir = MoveDirection.Left;
                        break;
                }
            }
            // A selected block outside the grid snaps back to a corner and shows its error
            // effects, and that move is used up by the snap.
            if (currentState == blockSelectedState)
            {
                if (!IsInGrid())
                {
                    if (rotatedWorld)
                    {
                        transform.position = new Vector3(GridMinX, GridMinY, 0);
                    }
                    else
                    {
                        transform.position = new Vector3(GridMaxX, GridMaxY, 0);
                    }
                    OriginalErrorState.SetActive(true);
                    if (MirrorErrorState != null)
                    {
                        MirrorErrorState.SetActive(true);
                    }
                    return;
                }
                switch (eventData.moveDir)
                {
                    case MoveDirection.Up:
                        // Moves stay inside the grid, with 0.5 units of slack. A row just below
                        // the mirror line takes the longer step: y = -1.13 plus 2.26 gives 1.13,
                        // the first row above the line.
                        if (transform.position.y < GridMaxY - 0.5f)
                        {
                            if (transform.position.y > -1.5f && transform.position.y < 0)
                            {
                                transform.Translate(Vector3.up * (GridStepSize + GridMirrorLineSize), Space.World);
                            }
                            else
                            {
                                transform.Translate(Vector3.up * GridStepSize, Space.World);
                            }
                        }
                        break;
                    case MoveDirection.Down:
                        // Going down mirrors the up case, so y = 1.13 minus 2.26 gives -1.13.
                        if (transform.position.y > GridMinY + 0.5f)
                        {
                            if (transform.position.y > 0 && transform.position.y < 1.5f)
                            {
                                transform.Translate(Vector3.down * (GridStepSize + GridMirrorLineSize), Space.World);
                            }
                            else
                            {
                                transform.Translate(Vector3.down * GridStepSize, Space.World);
                            }
                        }
                        break;
                    case MoveDirection.Left:
                        // Columns have no mirror gap, so horizontal moves always use GridStepSize.
                        if (transform.position.x > GridMinX + 0.5f)
                        {
                            transform.Translate(Vector3.left * GridStepSize, Space.World);
                        }
                        break;
                    case MoveDirection.Right:
                        if (transform.position.x < GridMaxX - 0.5f)
                        {
                            transform.Translate(Vector3.right * GridStepSize, Space.World);
                        }
                        break;
                }
            }
            else if (currentState == blockUnselectedState)
            {
                // An unselected block only moves the selection. It goes to the nearest showing
                // block in that direction, and for left or right with no block there, to the next
                // available block button.
                GameObject newObject = GetNextBlock(eventData.moveDir, transform);
                if (newObject == null)
                {
                    if (eventData.moveDir == MoveDirection.Right || eventData.moveDir == MoveDirection.Left)
                    {
                        BlockButtonController buttonController = BlockButtonController.GetNextAvailableBlockButton();
                        if (buttonController != null)
                        {
                            newObject = buttonController.gameObject;
                        }
                    }
                }
                if (newObject != null)
                {
                    EventSystem.current.SetSelectedGameObject(newObject);
                }
            }
        }

        /// <summary>
        /// Acts only while the UI controls are visible. A selected block checks its match position
        /// and then tries to deselect. An unselected block gets a synthetic pointer-down to pick it
        /// up.
        /// </summary>
        public void OnConfirmButton(BaseEventData eventData)
        {
            if (UIControlTransform.gameObject.activeSelf)
            {
                if (currentState == blockSelectedState)
                {
                    if (matchTarget != null)
                    {
                        matchTarget.CheckPosition(true);
                    }
                    TryDeselect();
                }
                else if (currentState == blockUnselectedState)
                {
                    PointerEventData localEventData = new PointerEventData(EventSystem.current);
                    ExecuteEvents.Execute(gameObject, localEventData, ExecuteEvents.pointerDownHandler);
                }
            }
        }

        /// <summary>
        /// Fires the target's mismatch event and rewinds this block. It then selects the nearest
        /// showing block in any direction, or a block button found diagonally when no block is
        /// showing.
        /// </summary>
        public void OnDismissButton(BaseEventData eventData)
        {
            if (UIControlTransform.gameObject.activeSelf)
            {
                if (matchTarget != null)
                {
                    matchTarget.onMismatch.Invoke();
                }
                DismissBlock();

                GameObject newObject = GetNextBlock(MoveDirection.None, transform);
                if (newObject == null)
                {
                    BlockButtonController buttonController = BlockButtonController.GetNextAvailableBlockButton(diagonal: true);
                    if (buttonController != null)
                    {
                        newObject = buttonController.gameObject;
                    }
                }
                if (newObject != null)
                {
                    EventSystem.current.SetSelectedGameObject(newObject);
                }
            }
        }

        /// <summary>
        /// Saves the current position as the shared spawn position when it is inside the grid, so
        /// the next spawned block can take its place. A selected block is destroyed first, and then
        /// the confirm handler on the next block button runs.
        /// </summary>
        public void OnSwapBlock(BaseEventData eventData, GameObject nextBlockButton)
        {
            if (IsInGrid())
            {
                spawnPosition = transform.position;
            }

            if (currentState == blockSelectedState)
            {
                TryDestroyWithoutSound();
            }
            ExecuteEvents.Execute<IConfirmButtonHandler>(nextBlockButton, eventData, (x, y) =>
           {
               x.OnConfirmButton(eventData);
           });
        }

        /// <summary>
        /// Positive axis input rotates clockwise, and zero or negative input rotates anticlockwise.
        /// The match target rechecks rotation right after the animation starts, not after it ends.
        /// </summary>
        public void OnRotateBlock(BaseEventData eventData, float axisData)
        {
            if (currentState == blockSelectedState)
            {
                if (axisData > 0)
                {
                    RotateBlock(true);
                }
                else
                {
                    RotateBlock(false);
                }
                if (matchTarget != null)
                {
                    matchTarget.CheckRotation();
                }
            }
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (currentState == blockSelectedState)
            {
                ChangeState(blockUnselectedState);
            }
        }

        // Functions
        public void DismissBlock()
        {
            destroyeAudio.PlayRandomClip();
            GetComponent<RewindPosition>().Rewind();
        }

        /// <summary>
        /// Every rotation request counts toward the rotation analytics before its tween plays.
        /// </summary>
        public void RotateBlock(bool clockwise)
        {
            rotationsAnalytics.Increment(1);
            if (clockwise)
            {
                dotweenAnimator.PlayAnimation(rotateClockwise);
            }
            else
            {
                dotweenAnimator.PlayAnimation(rotateAntiClockwise);
            }
        }

        /// <summary>
        /// The bounds are loosened by 0.5 on each side. With the default bounds, x runs from -9.5
        /// to 9.5 and y from -7.63 to 7.63.
        /// </summary>
        public bool IsInGrid()
        {
            return transform.position.x <= GridMaxX + 0.5f && transform.position.x >= GridMinX - 0.5f && transform.position.y <= GridMaxY + 1 - 0.5f && transform.position.y >= GridMinY - 0.5f;
        }

        /// <summary>
        /// Only blocks whose animator has Showing set are considered. With no origin, Left picks
        /// the showing block with the largest x and Right the one with the smallest x, and other
        /// directions keep the first showing block. With an origin, it picks the closest showing
        /// block more than 0.5 units away in the given direction, or in any direction for None.
        /// </summary>
        public static GameObject GetNextBlock(MoveDirection direction, Transform fromTransform)
        {
            GameObject nextBlock = null;
            float nextBlockDistance = 0;
            if (fromTransform == null)
            {
                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].animator.GetBool("Showing"))
                    {
                        if (nextBlock == null)
                        {
                            nextBlock = controllers[i].gameObject;
                            nextBlockDistance = controllers[i].transform.position.x;
                        }
                        else
                        {
                            if (controllers[i].transform.position.x > nextBlockDistance && direction == MoveDirection.Left)
                            {
                                nextBlock = controllers[i].gameObject;
                                nextBlockDistance = controllers[i].transform.position.x;
                            }
                            else if (controllers[i].transform.position.x < nextBlockDistance && direction == MoveDirection.Right)
                            {
                                nextBlock = controllers[i].gameObject;
                                nextBlockDistance = controllers[i].transform.position.x;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].animator.GetBool("Showing"))
                    {
                        bool validOption = direction == MoveDirection.None ||
                        direction == MoveDirection.Up && controllers[i].transform.position.y > fromTransform.position.y + 0.5f ||
                        direction == MoveDirection.Down && controllers[i].transform.position.y < fromTransform.position.y - 0.5f ||
                        direction == MoveDirection.Left && controllers[i].transform.position.x < fromTransform.position.x - 0.5f ||
                        (direction == MoveDirection.Right && controllers[i].transform.position.x > fromTransform.position.x + 0.5f);
                        if (controllers[i].transform != fromTransform && validOption)
                        {
                            if (nextBlock == null)
                            {
                                nextBlock = controllers[i].gameObject;
                                // Squared distances are enough here because they are only compared
                                // with each other.
                                nextBlockDistance = (nextBlock.transform.position - fromTransform.position).sqrMagnitude;
                            }
                            else
                            {
                                float distance = (controllers[i].transform.position - fromTransform.position).sqrMagnitude;
                                if (distance < nextBlockDistance)
                                {
                                    nextBlock = controllers[i].gameObject;
                                    nextBlockDistance = distance;
                                }
                            }
                        }
                    }
                }
            }

            return nextBlock;
        }

        /// <summary>
        /// Only a body under physics is checked for overlaps, and hints are refreshed after any
        /// rewind it causes.
        /// </summary>
        private void CheckIntersectingIfNotSelected()
        {
            if (!rBody.isKinematic)
            {
                CheckIntersecting();

                HintsManager.UpdateHintsStatus();
            }
        }

        /// <summary>
        /// Applies only to a settled block that has not dissolved. Rotation must be within the
        /// threshold of a multiple of 90: 92 degrees rounds to 90 and passes, while 50 rounds to 90
        /// and fails by 40. The x position must sit near an odd coordinate: x = 3 gives |1 - 1| =
        /// 0, while x = 2 gives |0 - 1| = 1, which is over 0.1.
        /// </summary>
        private bool IsUnstable(Rigidbody2D rBody)
        {
            float rot = Mathf.Abs(rBody.transform.eulerAngles.z);
            return !dead && isSleeping &&
                (Mathf.Abs((Mathf.Round((rot) / 90f) * 90) - rot) > rotationErrorThreshold ||
                 Mathf.Abs(Mathf.Abs((rBody.position.x) % 2) - 1) > positionErrorThreshold);
        }

        /// <summary>
        /// Stable means under physics and settled on the last sample. If reading the body throws a
        /// null reference, the error is logged and only the sleep flag is used.
        /// </summary>
        private bool IsStable()
        {
            try
            {
                return !rBody.isKinematic && isSleeping;
            }
            catch (System.NullReferenceException e)
            {
                Debug.LogError(e.Message);
                return isSleeping;
            }
        }

        /// <summary>
        /// Ignores a change to the state already current and any change out of the hint state.
        /// Otherwise it runs Exit on the old state before Enter on the new one.
        /// </summary>
        private void ChangeState(BaseBlockState state)
        {
            if (currentState != state && currentState != blockHintState)
            {
                currentState.Exit();
                currentState = state;
                currentState.Enter();
            }
        }
    }
}
