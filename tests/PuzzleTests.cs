/*
 * Drives block-puzzle behaviour through the event system and the host's frame loop: placing,
 * settling and dissolving blocks, gamepad moves and rotation, hints and mirrors, locking and
 * rewind, level unlocking, and several scene triggers and Spine helpers. The constructor gives
 * each test a MainCamera at z -10, an EventSystem, a sound collection with one clip and an emptied
 * static block list. Block builds a block the way its prefab is laid out and sets
 * BlockController's serialized fields before Awake through Add. Button puts a block prefab into
 * the shared inventory and wires a button to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Zenrovan;
using Zenrovan.AnalyticData;
using Zenrovan.Animations;
using Zenrovan.Audio;
using Zenrovan.Collections.InventorySystem;
using Zenrovan.Events;
using Zenrovan.FauxPhysics.Triggers;
using Zenrovan.SceneUtility;
using Zenrovan.UserInput;
using Object = UnityEngine.Object;
using Prop = Zenrovan.SceneUtility.SceneControls.SceneProperty;

namespace Tests
{
    public class PuzzleTests : HostTest
    {
        /// <summary>
        /// Its position and rotation decide where the pointer lands in the world and which way
        /// gamepad moves go.
        /// </summary>
        private readonly Camera cam;
        /// <summary>
        /// All blocks and buttons in one test share these assets, so the inventory and the
        /// analytics counts are shared across them.
        /// </summary>
        private readonly Inventory inventory = Asset<Inventory>();
        private readonly PrefabConnection item = Asset<PrefabConnection>();
        private readonly CustomAnalytics misplaced = Asset<CustomAnalytics>();
        private readonly CustomAnalytics turns = Asset<CustomAnalytics>();
        private readonly AudioCollection sounds = Asset<AudioCollection>();
        /// <summary>
        /// A dissolving block is expected to switch to exactly this material instance.
        /// </summary>
        private readonly Material dissolve = new Material(Shader.Find("Dissolve"));

        public PuzzleTests()
        {
            cam = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            new GameObject("EventSystem", typeof(EventSystem));
            // A clip of 441000 samples at 44100 Hz lasts ten seconds, so the collection has
            // something to play. Sources counts the AudioSource components in the scene, and the
            // tests use that count as the number of sounds playing.
            Set(sounds, "clips", new[] { AudioClip.Create("clip", 441000, 1, 44100, false) });
            // The list is static and outlives a test, so entries left from an earlier test would
            // break Last and the count checks.
            BlockController.AllBlockControllers.Clear();
        }

        private static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();
        private static Rigidbody2D Body(Component c) => c.GetComponent<Rigidbody2D>();
        private static Animator Anim(Component c) => c.GetComponent<Animator>();
        private static int Sources => Object.FindObjectsOfType<AudioSource>().Length;
        private static GameObject Selected => EventSystem.current.currentSelectedGameObject;
        /// <summary>
        /// The block registered most recently; right after a spawn it is the new block.
        /// </summary>
        private static BlockController Last => BlockController.AllBlockControllers.Last();
        /// <summary>
        /// Sends plain event data to a handler interface. It covers the gamepad handlers that take
        /// extra arguments, such as a rotation direction or a swap target.
        /// </summary>
        private static void Send<T>(Component c, Action<T, BaseEventData> call) where T : IEventSystemHandler =>
            ExecuteEvents.Execute<T>(c.gameObject, new BaseEventData(EventSystem.current), (h, d) => call(h, d));

        /// <summary>
        /// Each direction is sent as its own move event, in the order given, always to the same
        /// object.
        /// </summary>
        private static void Move(Component c, params MoveDirection[] dirs)
        {
            foreach (MoveDirection d in dirs)
            {
                ExecuteEvents.Execute(c.gameObject, new AxisEventData(EventSystem.current) { moveDir = d }, ExecuteEvents.moveHandler);
            }
        }

        /// <summary>The drop the block's EventTrigger passes on.</summary>
        private static void Drop(params Component[] blocks)
        {
            foreach (Component c in blocks)
            {
                ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.dropHandler);
            }
        }

        /// <summary>
        /// Compares only x and y, within 0.001, and prints the actual position when the check
        /// fails.
        /// </summary>
        private static void At(Component c, float x, float y) => Assert.True(Vector2.Distance(c.transform.position, new Vector2(x, y)) < 0.001f, c.transform.position + "");

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A block as its prefab is built: resting bodies (no gravity), trigger child, error state, UI control, mirror body.</summary>
        private BlockController Block(float x, float y, Transform parent = null)
        {
            GameObject go = new GameObject("Block");
            go.transform.SetParent(parent, false);
            go.transform.position = new Vector2(x, y);
            foreach (Type t in new[] { typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(SpriteRenderer), typeof(DotweenAnimator), typeof(RewindPosition), typeof(ComponentSnapshot) })
            {
                go.AddComponent(t);
            }
            // The error child carries a particle system, and BlockController receives it as
            // originalErrorState.
            GameObject error = Child(go, "Error");
            error.AddComponent<ParticleSystem>();
            Child(go, "Trigger").AddComponent<EventTrigger>().gameObject.AddComponent<Trigger>();
            Child(go, "Mirror").AddComponent<Rigidbody2D>();
            // The true argument also reaches inactive children, so the Mirror body loses gravity
            // as well.
            go.GetComponentsInChildren<Rigidbody2D>(true).ToList().ForEach(r => r.gravityScale = 0);
            // A -90 degree z step serves as the clockwise turn; one turn from 0 ends at 270
            // degrees.
            DotweenRotation clockwise = new DotweenRotation { rotation = new Vector3(0, 0, -90) };
            // Set looks fields up by name through reflection, so each name must match the
            // serialized field exactly, spelling included.
            return Add<BlockController>(go, "dissolveAudio", sounds, "destroyeAudio", sounds, "collisionSounds", sounds, "inventory", inventory,
                "prefabConnection", item, "missplacementAnalytics", misplaced, "rotationsAnalytics", turns, "originalErrorState", error,
                "blockRenderer", go.GetComponent<SpriteRenderer>(), "dissolveMaterial", dissolve, "rotateClockwise", clockwise,
                "userInput", Asset<CrossPlatformUserInput>(), "uiControlTransform", Child(go, "UI").transform);
        }

        /// <summary>A block button; its prefab lies under an inactive holder, as an asset would, its UI control hidden.</summary>
        private BlockButtonController Button()
        {
            GameObject holder = new GameObject("Prefabs");
            // Because the holder is inactive, the prefab block is not active in the hierarchy, and
            // its Awake and OnEnable do not run.
            holder.SetActive(false);
            BlockController prefab = Block(20, 0, holder.transform);
            // The prefab's UI control is hidden, and a spawned block is expected to show its own.
            prefab.UIControlTransform.gameObject.SetActive(false);
            Set(item, "prefab", prefab.gameObject);
            // Spawning from the button is expected to take this item back out.
            inventory.AddItem(item);
            return Add<BlockButtonController>(new GameObject("Button"), "inventory", inventory, "prefabConnection", item);
        }

        /// <summary>
        /// Each entry maps a build index to LevelNumber and Chapter strings. The private scenes
        /// list is reached through reflection and filled in place.
        /// </summary>
        private static SceneControls Scenes(params (int index, int level, int chapter)[] scenes)
        {
            SceneControls controls = Asset<SceneControls>();
            ((List<SceneControls.SceneEntry>)Get<object>(controls, "scenes")).AddRange(scenes.Select(s => new SceneControls.SceneEntry { buildIndex = s.index,
                properties = new List<Prop> { new Prop { key = "LevelNumber", value = s.level + "" }, new Prop { key = "Chapter", value = s.chapter + "" } } }));
            return controls;
        }

        [Fact]
        public void NewBlockIsHeldThenFallsSettlesAndIsSentBackWhenOverlapping()
        {
            // Only other is dropped. b is expected to start held: selected, kinematic and with its
            // UI control showing.
            BlockController other = Block(-3, -5.13f), b = Block(9, 7.13f);
            Drop(other);
            Assert.True(b.IsSelected && Body(b).isKinematic && b.UIControlTransform.gameObject.activeSelf);
            b.transform.position = new Vector2(3, -5.13f);
            // Deselecting releases b: it is no longer kinematic and its control hides. Blocks then
            // count as unstable until they settle, which 15 frames allow, with no sound left
            // playing.
            b.OnDeselect();
            Assert.False(b.IsSelected || Body(b).isKinematic || b.UIControlTransform.gameObject.activeSelf);
            Assert.False(BlockController.AllBlocksStable);
            Host.Frames(15);
            Assert.True(BlockController.AllBlocksStable && Sources == 0);

            // Telling b's trigger that it overlaps other makes the new place invalid. After
            // settling, b is expected back where it was created, at (9, 7.13), with one sound
            // playing and a misplacement count of 1.
            b.GetComponentInChildren<Trigger>().SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
            b.transform.position = new Vector2(5, -5.13f);
            Host.Frames(15);
            At(b, 9, 7.13f);
            Assert.Equal((1, 1), (Sources, Get<object>(misplaced, "count")));
        }

        [Fact]
        public void SettledBlockTiltedOrOffTheOddColumnDissolvesOnce()
        {
            // tilted is turned 30 degrees and offColumn stands at the even x 4. After 40 frames
            // both are expected to dissolve, with tilted using the dissolve material, while fine
            // at x 5 does not, and two sounds play.
            BlockController tilted = Block(3, -5.13f), offColumn = Block(4, -5.13f), fine = Block(5, -5.13f);
            tilted.transform.rotation = Quaternion.Euler(0, 0, 30);
            Drop(tilted, offColumn, fine);
            Host.Frames(40);
            Assert.Same(dissolve, tilted.BlockRenderer.sharedMaterial);
            Assert.True(Anim(tilted).GetBool("Dissolve") && Anim(offColumn).GetBool("Dissolve") && !Anim(fine).GetBool("Dissolve"));
            Assert.Equal(2, Sources);
        }

        [Fact]
        public void ButtonSpawnsFromInventoryUnderThePointerOrAtTheGridCorner()
        {
            BlockButtonController button = Button();
            // With the camera at z -10, the screen centre maps to world (0, 0), where the spawned
            // block is expected to appear.
            Host.MousePosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // Confirming on the button takes the item out of the inventory and spawns a block that
            // is held, selected and also selected by the event system.
            Send<IConfirmButtonHandler>(button, (h, d) => h.OnConfirmButton(d));
            Assert.True(!inventory.Contains(item) && Last.IsSelected && Body(Last).isKinematic && Last.UIControlTransform.gameObject.activeSelf && Selected == Last.gameObject);
            At(Last, 0, 0);
            // Moving the pointer 100 pixels up and running one frame is expected to drag the held
            // block above y 0.5.
            Host.MousePosition += Vector3.up * 100;
            Host.Frame();
            Assert.True(Last.transform.position.y > 0.5f);

            // With a gamepad connected, a spawn starts at (9, 7.13) instead of under the pointer.
            // It hides the error state and raises onSpawned once.
            Host.SetJoystickNames("Pad");
            BlockController pad = Block(1, 1);
            int spawned = 0;
            ((UnityEvent)Get<object>(pad, "onSpawned")).AddListener(() => spawned++);
            pad.OnSpawn();
            Host.Frame();
            At(pad, 9, 7.13f);
            Assert.True(pad.IsSelected && !pad.OriginalErrorState.activeSelf && spawned == 1);
        }

        [Fact]
        public void GamepadStepsHeldBlockOnTheGrid()
        {
            Host.SetJoystickNames("Pad");
            BlockController b = Block(9, 7.13f);
            // Six moves from (9, 7.13) end at (7, 1.13): Left and three Downs account for -2 in x
            // and -6 in y. So steps are 2 units, and Up and Right leave the block in place at that
            // corner.
            Move(b, MoveDirection.Up, MoveDirection.Right, MoveDirection.Left, MoveDirection.Down, MoveDirection.Down, MoveDirection.Down);
            At(b, 7, 1.13f);
            Move(b, MoveDirection.Down);
            At(b, 7, -1.13f);
            // With the camera turned 180 degrees, Left adds 2 to x and Up takes 2 from y, going
            // from (7, -1.13) to (9, -3.13).
            cam.transform.rotation = Quaternion.Euler(0, 0, 180);
            Move(b, MoveDirection.Left, MoveDirection.Up);
            At(b, 9, -3.13f);
            // From (30, 0), off the grid, a single move is expected to land at (-9, -7.13) with
            // the error state active.
            b.transform.position = new Vector2(30, 0);
            Move(b, MoveDirection.Left);
            At(b, -9, -7.13f);
            Assert.True(b.OriginalErrorState.activeSelf);
        }

        [Fact]
        public void GamepadRotatesConfirmsDismissesAndSwapsHeldBlock()
        {
            Host.SetJoystickNames("Pad");
            BlockController b = Block(9, 7.13f);
            // The target matches the block's position at 270 degrees. One turn with direction 1 is
            // expected to reach 270, add one to the turn count and fire onMatch once.
            Transform target = new GameObject("Target").transform;
            target.position = b.transform.position;
            target.rotation = Quaternion.Euler(0, 0, 270);
            int matched = 0;
            Add<MatchTarget>(b.gameObject, "target", target).onMatch.AddListener(() => matched++);
            Send<IRotateBlockHandler>(b, (h, d) => h.OnRotateBlock(d, 1));
            Host.Frames(15);
            Assert.Equal((270f, 1, 1), (Mathf.Round(b.transform.eulerAngles.z), Get<object>(turns, "count"), matched));
            // Confirming releases the block, and once it has settled the match fires a second
            // time.
            Send<IConfirmButtonHandler>(b, (h, d) => h.OnConfirmButton(d));
            Assert.False(b.IsSelected);
            Host.Frames(15);
            Assert.Equal(2, matched);

            BlockController held = Block(5, 7.13f);

            // With b's Showing flag set, dismissing held is expected to send held back to where it
            // was created, (5, 7.13), and to move the selection to b.
            Anim(b).SetBool("Showing", true);
            held.transform.position = new Vector2(3, 3.13f);
            Send<IDismissButtonHandler>(held, (h, d) => h.OnDismissButton(d));
            At(held, 5, 7.13f);
            Assert.Same(b.gameObject, Selected);

            BlockButtonController button = Button();
            // Swapping with the button is expected to destroy held by the end of the frame. In its
            // place comes a newly spawned, selected block at held's last position, (3, 3.13).
            held.transform.position = new Vector2(3, 3.13f);
            Send<ISwapBlockHandler>(held, (h, d) => h.OnSwapBlock(d, button.gameObject));
            Host.Frame();
            Assert.True(held == null && Last.IsSelected);
            At(Last, 3, 3.13f);
        }

        [Fact]
        public void GamepadOnPlacedBlockMovesSelectionAndConfirmPicksItUp()
        {
            // hidden stands between a and right without a Showing flag. After both moves, which go
            // to a, the selection is expected on right.
            BlockController a = Block(3, -5.13f), right = Block(7, -5.13f), hidden = Block(5, -5.13f);
            Drop(a, right, hidden);
            Anim(a).SetBool("Showing", true);
            Anim(right).SetBool("Showing", true);
            Move(a, MoveDirection.Right, MoveDirection.Up);
            Assert.Same(right.gameObject, Selected);
            BlockButtonController button = Button();
            // Moving right from the rightmost placed block is expected to reach the button.
            Move(right, MoveDirection.Right);
            Assert.Same(button.gameObject, Selected);

            // The scene's part: the block's pointer-down entry, and its UI control shown while focused.
            EventTrigger.Entry pick = new EventTrigger.Entry();
            pick.callback.AddListener(d => a.OnSelect());
            a.gameObject.AddComponent<EventTrigger>().triggers.Add(pick);
            a.UIControlTransform.gameObject.SetActive(true);
            // Confirming the focused block runs its pointer-down entry, which picks it up again:
            // selected and kinematic.
            Send<IConfirmButtonHandler>(a, (h, d) => h.OnConfirmButton(d));
            Assert.True(a.IsSelected && Body(a).isKinematic);
        }

        [Fact]
        public void HintStaysAHintFadesWhileMatchedAndMirrorShowsAndHides()
        {
            // hint and b share a position. While b covers it, the hint stays a hint and does not
            // fade in.
            BlockController hint = Block(3, -5.13f), b = Block(3, -5.13f);
            hint.SetAsHint();
            hint.OnDeselect();
            Drop(b);
            HintsManager.UpdateHintsStatus();
            Assert.True(hint.IsHint() && !Anim(hint).GetBool("HintBlockFadeIn"));
            // The search lists the block's own body first, so index 1 is the Mirror child's body.
            GameObject mirror = b.GetComponentsInChildren<Rigidbody2D>()[1].gameObject;
            b.OnMirrorExited();
            Assert.False(mirror.activeSelf || Anim(b).GetBool("MirrorBlockFadeIn"));
            b.OnMirrorEntered();
            Assert.True(mirror.activeSelf && Anim(b).GetBool("MirrorBlockFadeIn"));

            // Destroying b uncovers the hint, which then fades in. Destroying the hint afterwards
            // empties the list without raising its OnDestroyEvent.
            Object.Destroy(b.gameObject);
            Host.Frame();
            Assert.True(Anim(hint).GetBool("HintBlockFadeIn"));
            int destroyed = 0;
            hint.OnDestroyEvent.AddListener(() => destroyed++);
            Object.Destroy(hint.gameObject);
            Host.Frame();
            Assert.True(BlockController.AllBlockControllers.Count == 0 && destroyed == 0);
        }

        [Fact]
        public void LockStopsChecksAndRewindRestoresThePlacedBlock()
        {
            BlockController b = Block(3, -5.13f);
            int deselected = 0, checks = 0;
            ((UnityEvent)Get<object>(b, "onDeselect")).AddListener(() => deselected++);
            MatchTarget match = Add<MatchTarget>(b.gameObject, "target", b.transform);
            match.onMatch.AddListener(() => checks++);
            // checks must still be 0 after this call, the lock, the rewind and 20 more frames.
            match.CheckPosition(true);
            GameObject trigger = b.GetComponentInChildren<EventTrigger>().gameObject;
            // Locking deselects once and turns off the trigger child.
            b.Lock();
            Assert.True(!b.IsSelected && !trigger.activeSelf && deselected == 1);
            // PreRewind leaves the body kinematic. Rewind is expected to restore (3, -5.13),
            // release the body and turn the trigger back on.
            b.PreRewind();
            Assert.True(Body(b).isKinematic);
            b.transform.position = Vector3.zero;
            b.Rewind();
            At(b, 3, -5.13f);
            Assert.True(!b.IsSelected && !Body(b).isKinematic && trigger.activeSelf);
            Host.Frames(20);
            Assert.True(BlockController.AllBlocksStable && checks == 0);
        }

        [Fact]
        public void DestroyedBlockReturnsItsItemAndCollisionsPlayScaledSounds()
        {
            BlockController a = Block(3, -5.13f), b = Block(5, -5.13f);
            int destroyed = 0;
            a.OnDestroyEvent.AddListener(() => destroyed++);
            // Destroying a puts its item back in the inventory, raises OnDestroyEvent once and
            // leaves b as the last listed block.
            Object.Destroy(a.gameObject);
            Host.Frame();
            Assert.True(inventory.Contains(item) && destroyed == 1 && Last == b);

            Collider2D other = new GameObject("Other").AddComponent<BoxCollider2D>();
            // Three hits: speed 0.01 and 0.1 on layer 0, and 1 on layer 8. Only one sound, at
            // volume 0.5, is expected from all three.
            foreach ((int layer, float speed) in new[] { (0, 0.01f), (0, 0.1f), (8, 1f) })
            {
                other.gameObject.layer = layer;
                b.SendMessage("OnCollisionEnter2D", Host.MakeCollision2D(other, new Vector2(speed, 0)));
            }
            Assert.Equal((1, 0.5f), (Sources, Object.FindObjectOfType<AudioSource>().volume));
        }

        [Fact]
        public void LevelUnlockerSavesProgressBestTimesAndOrientationAchievements()
        {
            new GameObject("Social").AddComponent<SocialPlatformManager>();
            // Clears any saved unlocked level before the test starts.
            LevelUnlocker.DeleteUnlockedLevel(false);
            GlobalEvent finish = Asset<GlobalEvent>();
            LevelUnlocker unlocker = Add<LevelUnlocker>(new GameObject("Unlocker"), "sceneControls", Scenes((5, 16, 2), (6, 9, 2)), "finishLevelEvent", finish);
            GameSaveManager save = GameSaveManager.Instance;
            // Chapters 1 to 80 store 255, except chapter 2, which stores 127, and every level
            // records a time of 100. The five achievements expected below follow from these
            // values.
            for (int i = 1; i <= 80; i++)
            {
                save.SetInt("ReverseChapter" + i, i == 2 ? 127 : 255);
                save.SetFloat("TimeSpentOnLevel" + i, 100);
            }
            // The key is used with its stored spelling.
            PlayerPrefs.SetInt("PrefferedOrientation", 1);
            // Scene 5 is level 16 of chapter 2. Finishing it is expected to save 16 as the
            // unlocked level and a time of about 0.1, and to report five achievements, compared in
            // ordinal order.
            SceneManager.LoadScene(5);
            unlocker.OnStartLevel();
            Host.Frames(5);
            finish.InvokeGlobal();
            Assert.Equal((16, 2, 1), (save.GetInt("UnlockedLevel"), LevelUnlocker.ChapterUnlocked, LevelUnlocker.LevelUnlocked));
            Assert.Equal(0.1f, save.GetFloat("TimeSpentOnLevel16"), 3);
            Assert.Equal(new[] { "ACH_COMPLETE_CHAPTER_1", "ACH_INVERSION", "ACH_PUZZLE_SPEEDSTER", "ACH_REVERSAL_OF_FORTUNE", "ACH_UPSIDE_DOWN" },
                Host.SteamAchievements.OrderBy(s => s, StringComparer.Ordinal));

            // Finishing level 9 in scene 6 leaves the unlocked level at 16, so a lower level never
            // lowers it. DeleteUnlockedLevel with no argument resets it to 0.
            SceneManager.LoadScene(6);
            finish.InvokeGlobal();
            LevelUnlocker.ReloadUnlockedLevel();
            Assert.Equal(16, LevelUnlocker.GetUnlockedLevel());
            LevelUnlocker.DeleteUnlockedLevel();
            Assert.Equal(0, LevelUnlocker.GetUnlockedLevel());
        }

        [Fact]
        public void FallingPlatformDropsOnExitAndSpringFloorPushesOnce()
        {
            GameObject platform = new GameObject("Platform") { isStatic = true };
            // Only colliders tagged Player count. A stone leaving does nothing; the player leaving
            // gives the platform a body, clears its static flag and deactivates the trigger.
            FallingPlatformTrigger falling = Add<FallingPlatformTrigger>(new GameObject("Falling"), "target", platform, "filterTag", "Player");
            Collider2D player = new GameObject("Player", typeof(Rigidbody2D)) { tag = "Player" }.AddComponent<BoxCollider2D>();
            falling.SendMessage("OnTriggerExit2D", new GameObject("Stone").AddComponent<BoxCollider2D>());
            Assert.Null(platform.GetComponent<Rigidbody2D>());
            falling.SendMessage("OnTriggerExit2D", player);
            Assert.True(Body(platform.transform) && !platform.isStatic && !falling.gameObject.activeSelf);

            // With gravity off, the player is expected to move at exactly 1 up after one frame.
            // The once-only floor then turns off its collider.
            SpringFloorTrigger spring = Add<SpringFloorTrigger>(new GameObject("Floor", typeof(BoxCollider2D)), "springForce", new Vector2(0, 50), "triggerOnceOnly", true);
            Body(player).gravityScale = 0;
            spring.SendMessage("OnTriggerEnter2D", player);
            Host.Frame();
            Assert.True(Body(player).velocity == Vector2.up && !spring.GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void JoystickTutorialShowsEachStepsAnimationOnlyWithAGamepad()
        {
            GameObject go = new GameObject("Hint", typeof(RectTransform), typeof(Animator));
            JoystickTutorialController tutorial = Add<JoystickTutorialController>(go, "joystickTutorialAnimator", Anim(go.transform));
            // Without a gamepad, any step hides the hint.
            tutorial.OnTutorialStepChange(1);
            Assert.False(go.activeSelf);
            Host.SetJoystickNames("Pad");
            // Each pair maps a tutorial step to the expected animator id. Id 0 hides the hint and
            // any other id shows it.
            foreach ((int step, int id) in new[] { (1, 1), (2, 3), (8, 4), (5, 2), (0, 0), (9, 2), (12, 0) })
            {
                tutorial.OnTutorialStepChange(step);
                Assert.Equal((id, id != 0), (Anim(go.transform).GetInteger("id"), go.activeSelf));
            }
            Assert.Equal(new Vector2(0.25f, 0.4f), ((RectTransform)go.transform).anchorMin);
            // With the cursor controller's alternative control on, step 26 is expected to give id
            // 5.
            Set(Singleton<CursorController>.Instance, "alternativeControl", true);
            tutorial.OnTutorialStepChange(26);
            Assert.Equal(5, Anim(go.transform).GetInteger("id"));
        }

        [Fact]
        public void SpineBoneFollowsSelectedBlockOrSideCharacterAndAnimationsPlayOnTrackZero()
        {
            SkeletonRenderer skeleton = new GameObject("Eye", typeof(SkeletonRenderer)).GetComponent<SkeletonRenderer>();
            Spine.Bone bone = Host.AddBone(skeleton.skeleton, "eye", Vector2.zero);
            SpineBoneFollowMouse follow = Add<SpineBoneFollowMouse>(skeleton.gameObject, "skeletonRenderer", skeleton, "boneName", "eye");
            GameObject evil = new GameObject("Evil") { tag = "Player Evil" };
            BlockController b = Block(1, 1);
            // With b held, the bone is expected at (-0.495, 0.495). Once b is dropped and moving
            // is on, with the Player Evil object to the left at the bone's height, it is expected
            // at (0, -0.7).
            Host.Frame();
            Assert.Equal((-0.495f, 0.495f), (MathF.Round(bone.X, 3), MathF.Round(bone.Y, 3)));
            Drop(b);
            follow.SetMoving(true);
            evil.transform.position = new Vector2(-5, bone.WorldY);
            Host.Frame();
            Assert.Equal((0f, -0.7f), (MathF.Round(bone.X, 3), MathF.Round(bone.Y, 3)));

            SpineAnimationExtension spine = new GameObject("Spine", typeof(SkeletonAnimation)).AddComponent<SpineAnimationExtension>();
            Spine.AnimationState state = spine.GetComponent<SkeletonAnimation>().AnimationState;
            Host.Frame();
            // Both setters play on track 0; SetAnimationLoop loops and SetAnimation does not.
            spine.SetAnimationLoop("idle");
            Assert.True(state.GetCurrent(0).Animation.Name == "idle" && state.GetCurrent(0).Loop);
            spine.SetAnimation("jump");
            Assert.False(state.GetCurrent(0).Loop);
        }

        [Fact]
        public void UfoAbductsZeeInChapterFiveAndInterruptsOnRequest()
        {
            // Scene 3 is level 45 of chapter 5. On the first frame Zee stays active and the caw
            // bone's X scale drops to about 0.
            SceneManager.LoadScene(3);
            UFOController ufo = new GameObject("UFO", typeof(SkeletonRenderer)).AddComponent<UFOController>();
            ufo.skeletonRenderer = ufo.GetComponent<SkeletonRenderer>();
            Spine.Bone bone = Host.AddBone(ufo.skeletonRenderer.skeleton, "caw", new Vector2(2, 3));
            AudioSource source = Child(ufo.gameObject, "Beam").AddComponent<AudioSource>();
            source.clip = ufo.beamAudio = AudioClip.Create("beam", 441000, 1, 44100, false);
            source.Play();
            ufo.sceneControls = Scenes((3, 45, 5), (4, 48, 5));
            ufo.goodZee = new GameObject("Zee").transform;
            ufo.tapTrigger = new GameObject("Tap");
            ufo.particle = new GameObject("Particle");
            ufo.particle.SetActive(false);
            Host.Frame();
            Assert.True(ufo.goodZee.gameObject.activeSelf && bone.ScaleX < 0.001f);
            // Interrupt is expected to put the bone at x 2, y 0 and show the particle.
            // DisableInterrupt then hides the tap trigger and stops the beam sound.
            ufo.Interrupt();
            Host.Frame();
            Assert.True(bone.X == 2 && bone.Y == 0 && ufo.particle.activeSelf);
            ufo.DisableInterrupt();
            Assert.False(ufo.tapTrigger.activeSelf || source.isPlaying);
            // Raising Zee to y 39 makes it inactive on the next frame.
            ufo.goodZee.position = new Vector2(0, 39);
            Host.Frame();
            Assert.False(ufo.goodZee.gameObject.activeSelf);

            // In scene 4, which is level 48, an interrupted copy hides its own Zee and sets its
            // bone's y to 0 within one frame.
            SceneManager.LoadScene(4);
            UFOController level48 = Object.Instantiate(ufo);
            Spine.Bone bone48 = Host.AddBone(level48.skeletonRenderer.skeleton, "caw", new Vector2(1, 5));
            level48.goodZee = new GameObject("Zee 48").transform;
            level48.Interrupt();
            Host.Frame();
            Assert.True(!level48.goodZee.gameObject.activeSelf && bone48.Y == 0);
        }

        [Fact]
        public void EvilVinesFollowTheChapterAndStaticBlocksGetTheirChaptersDecal()
        {
            // Scene 1 is level 1 of chapter 0, and scene 2 is level 12 of chapter 1. The vine is
            // expected to disable its leaf in chapter 0 and to set Level to 1 in chapter 1.
            SceneControls scenes = Scenes((1, 1, 0), (2, 12, 1));
            EvilVineStateMachine vine = Asset<EvilVineStateMachine>();
            vine.sceneControls = scenes;
            Animator animator = new GameObject("Vines", typeof(Animator)).GetComponent<Animator>();
            SpriteRenderer leaf = Child(animator.gameObject, "Leaf").AddComponent<SpriteRenderer>();
            SceneManager.LoadScene(1);
            vine.OnStateMachineEnter(animator, 0);
            Assert.False(leaf.enabled);
            SceneManager.LoadScene(2);
            vine.OnStateMachineEnter(animator, 0);
            Assert.Equal(1, animator.GetInteger("Level"));

            Texture2D decal = new Texture2D(4, 4);
            leaf.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            leaf.transform.localPosition = Vector2.down;
            // In scene 2, chapter 1, the loader is expected to take the second decal and tint.
            // With the leaf at local y -1, the x of the decal offset falls between 0.5 and 1.
            Add<StaticBlockLoader>(leaf.gameObject, "spriteRenderer", leaf, "sceneControls", scenes,
                "bottomDecalTextures", new Texture[] { null, decal }, "bottomDecalTint", new[] { Color.white, Color.red });
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            leaf.GetPropertyBlock(block);
            Assert.True(block.GetTexture("_DecalTex") == decal && block.GetTexture("_MainTex") == leaf.sprite.texture && block.GetColor("_DecalColor") == Color.red);
            Assert.InRange(block.GetVector("_DecalOffset").x, 0.5f, 1f);
        }
    }
}
