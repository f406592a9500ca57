/*
 * Builds small scenes of boxes and rigidbodies, sets component fields by name, then drives input
 * through Host (pointer position, Fire1 and named axes) one frame at a time and checks positions,
 * velocities and event counts. Every component added through Add that has an inputObject field
 * gets the same input object, so all components in a test read one input. Press places a camera at
 * z = -10 and must run before PointAt, which uses that camera to turn a world point into a screen
 * position. Grid, Snap and Car build a scene, start a drag or set fields, and return the component
 * for the test to finish.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenrovan;
using Zenrovan.Context;
using Zenrovan.Control;
using Zenrovan.Control.Arcade;
using Zenrovan.Control.Movement;
using Zenrovan.FauxPhysics;
using Zenrovan.General;
using Zenrovan.UserInput;

namespace Tests
{
    public class ControlTests : HostTest
    {
        /// <summary>
        /// xUnit makes a new ControlTests for each test, so each test gets its own input object.
        /// </summary>
        private readonly CrossPlatformUserInput input = ScriptableObject.CreateInstance<CrossPlatformUserInput>();
        /// <summary>
        /// Set only by Press; PointAt dereferences it, so a test must press before pointing.
        /// </summary>
        private Camera cam;

        // HostTest.Add, with the input object set first where T has one.
        private new T Add<T>(GameObject go, params object[] fields) where T : Component =>
            HostTest.Add<T>(go, FieldOf(typeof(T), "inputObject") == null ? fields : new object[] { "inputObject", input }.Concat(fields).ToArray());

        /// <summary>
        /// Layer 8 is what the snapping masks (1 &lt;&lt; 8) accept, so grids and slots use it
        /// while pieces stay on layer 0. The scale sizes the box: Ground at y = -1 with height 1
        /// has its top at y = -0.5.
        /// </summary>
        private static GameObject Box(string name, Vector3 position, Vector3 scale, int layer = 0)
        {
            GameObject go = new GameObject(name) { layer = layer };
            go.transform.position = position;
            go.transform.localScale = scale;
            go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>
        /// Pairs an input axis name with the direction it drives, set by field name.
        /// </summary>
        private static ControlInput Axis(string axis, Vector3 direction)
        {
            ControlInput c = new ControlInput();
            Set(c, "axis", axis, "direction", direction);
            return c;
        }

        /// <summary>
        /// Gravity is off unless asked, so bodies move only by the forces under test.
        /// </summary>
        private static Rigidbody Body(GameObject go, bool gravity = false)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.useGravity = gravity;
            return body;
        }

        // A camera 10 in front of the z = 0 plane; the pointer is put over a world point and pressed.
        private void Press(GameObject go, Vector3 at)
        {
            // Tagged so Camera.main finds it.
            GameObject c = new GameObject("Camera") { tag = "MainCamera" };
            c.transform.position = V(0, 0, -10);
            cam = c.AddComponent<Camera>();
            PointAt(at);
            // The pointer-down goes straight to go's handlers, then Fire1 is held; the drag lasts
            // until a test sets Fire1 false.
            ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            Host.SetButton("Fire1", true);
        }

        private void PointAt(Vector3 world)
        {
            Host.MousePosition = cam.WorldToScreenPoint(world);
        }

        /// <summary>
        /// GetComponentInParent also looks at c itself, so the handle is judged by the crate's
        /// body; it throws if the object lacks a collider or a rigidbody above it.
        /// </summary>
        private static bool Physical(Component c) => c.GetComponent<Collider>().enabled && !c.GetComponentInParent<Rigidbody>().isKinematic;

        [Fact]
        public void DragFollowsPointerAndRelease()
        {
            // The Shelf parent makes clearParentWhenDrag visible as the crate's parent turning
            // null.
            GameObject crate = Box("Crate", Vector3.zero, Vector3.one);
            crate.transform.SetParent(new GameObject("Shelf").transform);
            Rigidbody body = Body(crate, true);
            GameObject handle = Box("Handle", V(0, 2, 0), Vector3.one);
            handle.transform.SetParent(crate.transform);
            // The handle is what is pressed, but draggingTransform makes the crate the thing
            // moved.
            Dragable drag = Add<Dragable>(handle, "clearParentWhenDrag", true, "draggingTransform", crate.transform);
            int selects = 0, releases = 0;
            drag.onSelect.AddListener(() => selects++);
            drag.onRelease.AddListener(() => releases++);
            Press(handle, V(0, 2, 0));
            Assert.True(drag.Selected && body.isKinematic && !Physical(handle.transform) && crate.transform.parent == null && handle.transform.parent == crate.transform);
            // Moving the pointer from (0, 2, 0) to (1, 2, 0) shifts the crate by the same (1, 0,
            // 0), keeping the grab offset instead of putting the crate's origin under the pointer.
            PointAt(V(1, 2, 0));
            Host.Frame();
            Near(V(1, 0, 0), crate.transform.position);
            Host.SetButton("Fire1", false);
            Host.Frames(2);
            // After release both boxes are physical again, gravity, on for this body only, has
            // given a downward velocity, and each event fired once.
            Assert.True(!drag.Selected && Physical(crate.transform) && Physical(handle.transform) && body.velocity.y < 0f);
            Assert.Equal((1, 1), (selects, releases));

            // A panel with no collider or body drags in screen pixels: pressed at (100, 100) while
            // at (120, 100), it keeps the 20-pixel offset, so a pointer at (300, 400) puts it at
            // (320, 400).
            GameObject ui = new GameObject("Panel");
            ui.AddComponent<RectTransform>().position = V(120, 100, 0);
            Add<Dragable>(ui);
            Host.MousePosition = V(100, 100, 0);
            ExecuteEvents.Execute(ui, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            Host.SetButton("Fire1", true);
            Host.MousePosition = V(300, 400, 0);
            Host.Frame();
            Near(V(320, 400, 0), ui.transform.position);
        }

        // A piece dragged over a grid whose face is at z = 4: the ray through (2.6, 1.2, 0) meets it at (3.64, 1.68, 4).
        private DragableGridSnapping Grid(bool onlySnapWhenReleased, int[] snaps)
        {
            // Centre z = 5 and depth 2 put the face at z = 4; at 20 wide it spans x and y from -10
            // to 10.
            Box("Grid", V(0, 0, 5), V(20, 20, 2), 8);
            GameObject piece = Box("Piece", Vector3.zero, Vector3.one);
            Body(piece);
            DragableGridSnapping grid = Add<DragableGridSnapping>(piece, "snappingLayermask", (LayerMask)(1 << 8), "disablePhysicsOnSnap", true,
                "onlySnapWhenReleased", onlySnapWhenReleased);
            // The count lives in the caller's array, so it outlasts this helper and a Host.Reset.
            grid.onSnap.AddListener(() => snaps[0]++);
            Press(piece, Vector3.zero);
            PointAt(V(2.6f, 1.2f, 0));
            Host.Frame();
            return grid;
        }

        [Fact]
        public void GridSnapsToHitCellAndOnRelease()
        {
            int[] snaps = new int[1];
            DragableGridSnapping grid = Grid(false, snaps);
            // The hit (3.64, 1.68, 4) goes to the nearest whole cell, (4, 2, 4), while still
            // dragging.
            Near(V(4, 2, 4), grid.transform.position);
            Host.SetButton("Fire1", false);
            Host.Frame();
            Assert.True(snaps[0] == 1 && !Physical(grid) && !grid.Selected);
        }

        [Fact]
        public void GridReleaseOnlyLandsOnCellAndMissIsOrdinaryRelease()
        {
            int[] snaps = new int[1];
            DragableGridSnapping grid = Grid(true, snaps);
            // With onlySnapWhenReleased the piece just follows the pointer in its own z = 0 plane,
            // then lands on the cell at release.
            Near(V(2.6f, 1.2f, 0), grid.transform.position);
            Host.SetButton("Fire1", false);
            Host.Frame();
            Near(V(4, 2, 4), grid.transform.position);
            Assert.Equal(1, snaps[0]);

            Host.Reset();
            grid = Grid(false, snaps);
            // The ray through (50, 0, 0) meets z = 4 at x = 70, past the face's edge at 10, so the
            // release misses. The piece snapped in Grid's drag frame, yet the count stays 1, so
            // onSnap fires only on release and a miss leaves the piece physical.
            PointAt(V(50, 0, 0));
            Host.Frame();
            Host.SetButton("Fire1", false);
            Host.Frame();
            Assert.True(snaps[0] == 1 && Physical(grid));
        }

        // A piece turned 100 degrees dragged over a slot in Table/Board/Slot.
        private DragableSnapping Snap(bool slotHasChild, out GameObject slot, params object[] fields)
        {
            // Table, Board and Slot give each parent mode its own answer: CHILD is the slot,
            // SIBLING the board, ROOT the table.
            GameObject board = new GameObject("Board");
            board.transform.SetParent(new GameObject("Table").transform);
            slot = Box("Slot", V(0, 0, 5), Vector3.one, 8);
            slot.transform.SetParent(board.transform);
            if (slotHasChild)
            {
                // This child is what ignoreSnappingIfHasChildren looks for.
                new GameObject("Child").transform.SetParent(slot.transform);
            }
            GameObject piece = Box("Piece", V(3, 0, 0), Vector3.one);
            piece.transform.rotation = Quaternion.Euler(0f, 100f, 0f);
            DragableSnapping snap = Add<DragableSnapping>(piece, "snappingLayermask", (LayerMask)(1 << 8),
                "rotationSnapping", new RotationAxisToggle { x = true, y = true, z = true }, "ignoreSnappingIfHasChildren", true);
            // Set after Add, so caller fields override those above.
            Set(snap, fields);
            Press(piece, V(3, 0, 0));
            // The ray through the origin runs along z onto the slot.
            PointAt(Vector3.zero);
            Host.Frame();
            return snap;
        }

        [Fact]
        public void SnapTakesTargetPositionParentAndRotation()
        {
            DragableSnapping snap = Snap(false, out GameObject slot, "setParentMode", ParentSetting.CHILD);
            int snaps = 0;
            // Listening starts after the first snapped frame and the count is 1 only after
            // release, so the two later snapped frames fire nothing.
            snap.onSnap.AddListener(() => snaps++);
            Near(slot.transform.position, snap.transform.position);
            Assert.Equal(slot.transform, snap.transform.parent);
            // With the slot unturned and every axis snapped, the piece's 100 degrees come out as
            // 90.
            Near(V(0, 90, 0), snap.transform.eulerAngles);
            Set(snap, "setParentMode", ParentSetting.SIBLING);
            Host.Frame();
            Assert.Equal(slot.transform.parent, snap.transform.parent);
            Set(snap, "setParentMode", ParentSetting.ROOT, "snapRounding", 0f, "rotationSnapping", new RotationAxisToggle { y = true });
            slot.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
            snap.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
            Host.Frame();
            Assert.Equal(slot.transform.root, snap.transform.parent);
            // With snapRounding 0 and only y snapped, y takes the slot's 30 degrees while x keeps
            // the piece's own 20.
            Near(V(20, 30, 0), snap.transform.eulerAngles);
            Host.SetButton("Fire1", false);
            Host.Frame();
            Assert.Equal(1, snaps);
        }

        [Fact]
        public void SnapSkipsTargetsWithChildren()
        {
            // The slot has a child, so no snap happens and the piece just follows the pointer from
            // (3, 0, 0) to the origin.
            DragableSnapping snap = Snap(true, out GameObject slot);
            Assert.False(snap.IsSnapped);
            Near(Vector3.zero, snap.transform.position);
        }

        [Fact]
        public void GroundedControlAnyAllAndFirstContact()
        {
            GameObject ground = Box("Ground", V(0, -1, 0), V(10, 1, 10));
            RaycastSpring a = Add<RaycastSpring>(new GameObject("A"));
            RaycastSpring b = Add<RaycastSpring>(new GameObject("B"));
            b.transform.position = V(3, 2, 0);
            GroundedControl grounded = Add<GroundedControl>(new GameObject("Car"), "contactObjects", new Object[] { a, b });
            Host.Frame();
            // A at the origin is 0.5 above the ground top and B at (3, 2, 0) is 2.5 above, so only
            // A touches and the contact point is straight below A.
            Assert.True(grounded.Contacting && !grounded.ContactedAll && grounded.Contact == ground.transform);
            Near(V(0, -0.5f, 0), grounded.ContactPoint);
            b.transform.position = V(3, 0, 0);
            Host.Frame();
            // At (3, 0, 0) B is also 0.5 above, so the spring's reach lies between 0.5 and 2.5.
            Assert.True(grounded.ContactedAll);
        }

        [Fact]
        public void MouseControlsPushAndTurnInBodyAxes()
        {
            GameObject go = new GameObject("Ship");
            // Yawed 90 degrees, local x points along world -z and local z along world +x.
            go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Rigidbody body = Body(go);
            Add<RigidbodyMouseMovement>(go);
            Add<RigidbodyMouseRotation>(go);
            Host.SetButton("Fire1", true);
            Host.Frame();
            Assert.Equal(Vector3.zero, body.velocity);
            Host.MousePosition = V(10, 0, 0);
            Host.Frame();
            // A 10-pixel move along screen x gives 0.2 along world +z, which is local -x, and a
            // turn of -0.2 about y.
            Near(V(0, 0, 0.2f), body.velocity);
            Near(V(0, -0.2f, 0), body.angularVelocity, 0.01f);

            Host.SetButton("Fire1", false);
            body.velocity = body.angularVelocity = Vector3.zero;
            Host.SetButton("Vertical", true);
            Host.SetAxis("Vertical", 1f);
            Host.SetAxis("Roll", 1f);
            Host.Frame();
            Near(V(0, -0.02f, 0), body.velocity);
            // 0.02 along world -y is local -y, and world (-0.02, 0, -0.02) is +0.02 about local x
            // and -0.02 about local z.
            Near(V(-0.02f, 0, -0.02f), body.angularVelocity);
        }

        [Fact]
        public void MovementAppliesSummedInputsAtForcePointWhenGrounded()
        {
            GameObject go = new GameObject("Hover");
            go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Rigidbody body = Body(go);
            GameObject point = new GameObject("Point");
            point.transform.SetParent(go.transform, false);
            point.transform.localPosition = Vector3.up;
            Add<RaycastSpring>(go);
            Add<RigidbodyMovement>(go, "forcePosition", point.transform, "space", Space.Self,
                "controlInput", new[] { Axis("Vertical", Vector3.forward), Axis("Horizontal", Vector3.forward) });
            Host.SetAxis("Vertical", 1f);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            // Nothing is under the spring, so the body is not grounded and gets no force.
            Assert.Equal(Vector3.zero, body.velocity);
            Box("Ground", V(0, -1, 0), V(10, 1, 10));
            Host.Frame();
            // Both axes drive local forward, world +x after the yaw, summing to 0.04; pushing at
            // (0, 1, 0) gives torque (0, 1, 0) × (1, 0, 0) = (0, 0, -1).
            Near(V(0.04f, 0, 0), body.velocity);
            Assert.True(body.angularVelocity.z < 0f);
        }

        [Fact]
        public void RotationTurnsWhenAllowedAndAutoRotatesToTarget()
        {
            Rigidbody body = Body(new GameObject("Craft"));
            RigidbodyRotation rotation = Add<RigidbodyRotation>(body.gameObject, "axis", Axis3.Y);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            // No ground, so under the default grounding rule the input turns nothing.
            Assert.Equal(Vector3.zero, body.angularVelocity);
            Set(rotation, "rotateWhenGrounded", GroundedMode.ALWAYS);
            Host.Frame();
            Assert.True(body.angularVelocity.y > 0f);

            body.angularVelocity = Vector3.zero;
            Set(rotation, "autoRotation", true);
            rotation.Target = new GameObject("Target").transform;
            rotation.Target.rotation = Quaternion.Euler(0f, 40f, 0f);
            // 400 frames are 8 s of 0.02 s frames; Horizontal is still 1, yet the craft settles at
            // the target's 40-degree yaw.
            Host.Frames(400);
            Assert.Equal(40f, body.transform.eulerAngles.y, 0);
            Assert.True(body.angularVelocity.magnitude < 0.01f);
        }

        [Fact]
        public void ExactMovementEasesToLocalDefaultPlusInputAndBack()
        {
            GameObject hand = new GameObject("Hand");
            hand.transform.SetParent(new GameObject("Arm").transform, false);
            hand.transform.parent.position = V(10, 0, 0);
            hand.transform.localPosition = Vector3.right;
            TransformExactMovement exact = Add<TransformExactMovement>(hand, "lerpMovement", true, "lerpMultiplier", 10f,
                "movementControls", new[] { Axis("Horizontal", Vector3.up) });
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            // The target is the local default (1, 0, 0) plus the input's (0, 1, 0); one frame
            // covers 0.2 of the gap, lerpMultiplier 10 times the 0.02 s frame.
            Near(V(1, 0.2f, 0), hand.transform.localPosition);
            Host.Frames(200);
            Near(V(1, 1, 0), hand.transform.localPosition);
            Host.SetAxis("Horizontal", 0f);
            Host.Frames(200);
            Near(Vector3.right, hand.transform.localPosition);
            Set(exact, "lerpMovement", false);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            // Without lerp the hand reaches the full target in one frame.
            Near(V(1, 1, 0), hand.transform.localPosition);
        }

        [Fact]
        public void TransformMovementAlongPivotFasterWithDistanceCarriesMomentum()
        {
            GameObject pivot = new GameObject("Pivot");
            pivot.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            GameObject eye = new GameObject("Eye");
            eye.transform.position = V(0, 50, 0);
            TransformMovement move = Add<TransformMovement>(eye, "pivot", pivot.transform, "movementControls", new[] { Axis("Horizontal", Vector3.right) },
                "increaseSensitivityWithDistance", true, "carryMomentum", true);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            // The pivot's right, yawed 90 degrees, is world -z, so one frame moves the eye 3 that
            // way.
            Near(V(0, 50, -3), eye.transform.position);
            Host.SetAxis("Horizontal", 0f);
            Host.Frame();
            // With input at 0 momentum carries it a further 3 / 1.05, about 2.86; without
            // carryMomentum it stays put.
            Near(V(0, 50, -3f - 3f / 1.05f), eye.transform.position);
            Set(move, "carryMomentum", false);
            Host.Frame();
            Near(V(0, 50, -3f - 3f / 1.05f), eye.transform.position);
        }

        private ArcadeSteering Car(out Rigidbody body, params object[] fields)
        {
            body = Body(new GameObject("Car"));
            ArcadeSteering car = Add<ArcadeSteering>(body.gameObject, "slideSound", body.gameObject.AddComponent<AudioSource>(),
                "turnAnimators", new[] { body.gameObject.AddComponent<Animator>() }, "steerMode", ArcadeSteering.SteerMode.ANGLE);
            Set(car, fields);
            return car;
        }

        [Fact]
        public void ArcadeWaitsInStopSteersInEachModeAndFullLockDrainsThrust()
        {
            ArcadeSteering car = Car(out Rigidbody body);
            Host.Frames(5);
            // Five frames with Horizontal at 0 hold the steer angle at 90 and leave the car still.
            Assert.True(car.SteerAngle == 90f && body.velocity == Vector3.zero);
            Host.SetAxis("Horizontal", 0.5f);
            Host.Frame();
            Assert.Equal(45f, car.SteerAngle);
            // Input 0.5 in ANGLE mode gives a 45-degree steer angle and yaw, with velocity 0.2
            // along world z.
            Assert.Equal(45f, body.transform.eulerAngles.y, 3);
            Near(V(0, 0, 0.2f), body.velocity);
            car.SetMode(0);
            Host.Frame();
            Assert.Equal(47.5f, car.SteerAngle, 3);
            car.SetMode(2);
            Host.Frame();
            // SetMode(0) added 2.5 degrees, 45 to 47.5; SetMode(2) takes 2.5 × 0.07 = 0.175 off,
            // to 47.325.
            Assert.Equal(47.5f - 2.5f * 0.07f, car.SteerAngle, 3);

            car.SetMode(1);
            Host.SetAxis("Horizontal", -1f);
            Host.Frames(50);
            Vector3 coasting = body.velocity;
            Host.Frame();
            // After 50 frames of full lock the velocity no longer changes between frames, within
            // 1e-5.
            Near(coasting, body.velocity, 1e-5f);
        }

        [Fact]
        public void ArcadeForcesSlideAndCruiseEffectsAndCheckpoint()
        {
            ParticleSystem speed = new GameObject("Speed").AddComponent<ParticleSystem>(), left = new GameObject("Left").AddComponent<ParticleSystem>();
            ContextManager race = ScriptableObject.CreateInstance<ContextManager>();
            ArcadeSteering car = Car(out Rigidbody body, "raceContext", race, "speedEffects", new[] { new ArcadeSteering.ParticleEffectMultiplier { system = speed } },
                "leftSlideEffects", new[] { new ArcadeSteering.ParticleEffectMultiplier { system = left } });
            Host.SetAxis("Horizontal", 0.5f);
            Host.Frames(2);
            Assert.Equal(0.01f, car.SlideValue * car.CruiseValue, 4);
            // The slide sound's volume equals the slide times cruise product, 0.01.
            Assert.Equal(0.01f, body.GetComponent<AudioSource>().volume, 4);
            Assert.Equal(0.25f, body.GetComponent<Animator>().GetFloat(Animator.StringToHash("Turn")), 4);
            Assert.Equal(0.04f, speed.emission.rateOverTime.constant, 4);
            Assert.Equal(0.1f, left.emission.rateOverTime.constant, 4);
            Near(V(0, 0, -0.1f), car.Friction);
            Assert.True(car.Reaction.x > 0f && body.velocity.x > 0.5f && body.velocity.z < 0f);

            race.Context = new GameObject("Checkpoint").transform;
            ((Transform)race.Context).position = V(5, 0, 5);
            Host.SetAxis("Horizontal", 0f);
            car.ReturnToLastCheckpoint();
            // Velocity clears at once, but the body reaches (5, 0, 5) only on the next frame.
            Assert.Equal(Vector3.zero, body.velocity);
            Host.Frame();
            Near(V(5, 0, 5), body.position, 0.01f);
        }
    }
}
