using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenrovan;
using Zenrovan.Control;
using Zenrovan.Control.Movement;
using Zenrovan.FauxPhysics;
using Zenrovan.General;
using Zenrovan.UserInput;

namespace Tests
{
    public class Issue4Tests : HostTest
    {
        private readonly CrossPlatformUserInput input = ScriptableObject.CreateInstance<CrossPlatformUserInput>();
        private Camera cam;

        // The inspector's part: sets a serialized field (private ones too, in base classes).
        private static void Set(object target, string field, object value)
        {
            for (System.Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new System.MissingFieldException(field);
        }

        // Adds T to an inactive object, sets its fields, then wakes it (as a scene load does).
        private static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                Set(c, (string)fields[i], fields[i + 1]);
            }
            go.SetActive(active);
            return c;
        }

        private static GameObject Box(string name, Vector3 position, Vector3 scale, int layer = 0)
        {
            GameObject go = new GameObject(name);
            go.transform.position = position;
            go.transform.localScale = scale;
            go.layer = layer;
            go.AddComponent<BoxCollider>();
            return go;
        }

        private static ControlInput Axis(string axis, Vector3 direction)
        {
            ControlInput c = new ControlInput();
            Set(c, "axis", axis);
            Set(c, "direction", direction);
            return c;
        }

        private void Camera()
        {
            GameObject go = new GameObject("Camera") { tag = "MainCamera" };
            go.transform.position = new Vector3(0f, 0f, -10f);
            cam = go.AddComponent<Camera>();
        }

        private void PointAt(Vector3 world)
        {
            Host.MousePosition = cam.WorldToScreenPoint(world);
        }

        private static void Down(GameObject go) => ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerDownHandler);

        private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
        }

        private static Rigidbody Body(GameObject go, bool gravity = false)
        {
            Rigidbody body = go.GetComponent<Rigidbody>() ?? go.AddComponent<Rigidbody>();
            body.useGravity = gravity;
            return body;
        }

        [Fact]
        public void DragableFollowsThePointerWhileFire1IsHeldAndRestoresPhysicsOnRelease()
        {
            Camera();
            GameObject shelf = new GameObject("Shelf");
            GameObject crate = Box("Crate", new Vector3(1f, 0f, 0f), Vector3.one);
            crate.transform.SetParent(shelf.transform);
            Rigidbody body = Body(crate, true);
            int selects = 0, releases = 0;
            Dragable drag = Add<Dragable>(crate, "inputObject", input, "clearParentWhenDrag", true);
            drag.onSelect.AddListener(() => selects++);
            drag.onRelease.AddListener(() => releases++);

            PointAt(Vector3.zero);
            Down(crate);
            Assert.True(drag.Selected && body.isKinematic && !crate.GetComponent<Collider>().enabled);
            Assert.Null(crate.transform.parent);
            Host.SetButton("Fire1", true);
            PointAt(new Vector3(2f, 1f, 0f));
            Host.Frame();
            Near(new Vector3(3f, 1f, 0f), crate.transform.position);

            Host.SetButton("Fire1", false);
            Host.Frame();
            Assert.False(drag.Selected || body.isKinematic || !crate.GetComponent<Collider>().enabled);
            Assert.Equal((1, 1), (selects, releases));
            Host.Frame();
            Assert.True(body.velocity.y < 0f);
        }

        [Fact]
        public void DragableHandleMovesAndUnparentsTheDraggedTransformAndARectFollowsTheScreen()
        {
            Camera();
            GameObject shelf = new GameObject("Shelf");
            GameObject crate = Box("Crate", new Vector3(1f, 0f, 0f), Vector3.one);
            crate.transform.SetParent(shelf.transform);
            GameObject handle = Box("Handle", new Vector3(1f, 2f, 0f), Vector3.one);
            handle.transform.SetParent(crate.transform);
            Add<Dragable>(handle, "inputObject", input, "clearParentWhenDrag", true, "draggingTransform", crate.transform);
            PointAt(new Vector3(1f, 2f, 0f));
            Down(handle);
            Assert.Null(crate.transform.parent);
            Assert.Equal(crate.transform, handle.transform.parent);
            Host.SetButton("Fire1", true);
            PointAt(new Vector3(2f, 2f, 0f));
            Host.Frame();
            Near(new Vector3(2f, 0f, 0f), crate.transform.position);

            GameObject ui = new GameObject("Panel");
            ui.AddComponent<RectTransform>().position = new Vector3(120f, 100f, 0f);
            Add<Dragable>(ui, "inputObject", input);
            Host.MousePosition = new Vector3(100f, 100f, 0f);
            Down(ui);
            Host.MousePosition = new Vector3(300f, 400f, 0f);
            Host.Frame();
            Near(new Vector3(320f, 400f, 0f), ui.transform.position);
        }

        private DragableGridSnapping GridPiece(bool onlySnapWhenReleased, out Rigidbody body, out int[] snaps)
        {
            Camera();
            Box("Grid", new Vector3(0f, 0f, 5f), new Vector3(20f, 20f, 2f), 8);
            GameObject piece = Box("Piece", Vector3.zero, Vector3.one);
            body = Body(piece);
            int[] count = snaps = new int[1];
            DragableGridSnapping grid = Add<DragableGridSnapping>(piece, "inputObject", input, "snappingLayermask", (LayerMask)(1 << 8),
                "disablePhysicsOnSnap", true, "onlySnapWhenReleased", onlySnapWhenReleased);
            grid.onSnap.AddListener(() => count[0]++);
            PointAt(Vector3.zero);
            Down(piece);
            Host.SetButton("Fire1", true);
            PointAt(new Vector3(2.6f, 1.2f, 0f));
            Host.Frame();
            return grid;
        }

        [Fact]
        public void GridSnappingSnapsToTheCellOfTheHitPointAndSnapsOnRelease()
        {
            DragableGridSnapping grid = GridPiece(false, out Rigidbody body, out int[] snaps);
            // The ray from the camera through (2.6, 1.2, 0) meets the grid's face at z = 4: (3.64, 1.68, 4).
            Near(new Vector3(4f, 2f, 4f), grid.transform.position);
            Assert.True(grid.IsSnapped);
            Host.SetButton("Fire1", false);
            Host.Frame();
            Assert.Equal(1, snaps[0]);
            Assert.True(body.isKinematic && !grid.GetComponent<Collider>().enabled && !grid.Selected);
        }

        [Fact]
        public void ReleaseOnlyGridSnappingMovesFreelyThenLandsOnACellAndAMissIsAnOrdinaryRelease()
        {
            DragableGridSnapping grid = GridPiece(true, out Rigidbody body, out int[] snaps);
            Near(new Vector3(2.6f, 1.2f, 0f), grid.transform.position);
            Host.SetButton("Fire1", false);
            Host.Frame();
            Near(new Vector3(4f, 2f, 4f), grid.transform.position);
            Assert.Equal(1, snaps[0]);

            Host.Reset();
            grid = GridPiece(false, out body, out snaps);
            PointAt(new Vector3(50f, 0f, 0f));
            Host.Frame();
            Assert.False(grid.IsSnapped);
            Host.SetButton("Fire1", false);
            Host.Frame();
            Assert.True(snaps[0] == 0 && !body.isKinematic && grid.GetComponent<Collider>().enabled);
        }

        private DragableSnapping SnapPiece(bool childOnSlot, out GameObject slot, params object[] fields)
        {
            Camera();
            GameObject table = new GameObject("Table"), board = new GameObject("Board");
            board.transform.SetParent(table.transform);
            slot = Box("Slot", new Vector3(0f, 0f, 5f), Vector3.one, 8);
            slot.transform.SetParent(board.transform);
            if (childOnSlot)
            {
                new GameObject("Child").transform.SetParent(slot.transform);
            }
            GameObject piece = Box("Piece", new Vector3(3f, 0f, 0f), Vector3.one);
            piece.transform.rotation = Quaternion.Euler(0f, 100f, 0f);
            RotationAxisToggle axes = new RotationAxisToggle { x = true, y = true, z = true };
            DragableSnapping snap = Add<DragableSnapping>(piece, "inputObject", input, "snappingLayermask", (LayerMask)(1 << 8), "rotationSnapping", axes);
            for (int i = 0; i < fields.Length; i += 2)
            {
                Set(snap, (string)fields[i], fields[i + 1]);
            }
            PointAt(new Vector3(3f, 0f, 0f));
            Down(piece);
            Host.SetButton("Fire1", true);
            PointAt(new Vector3(0f, 0f, 0f));
            Host.Frame();
            return snap;
        }

        [Fact]
        public void SnappingTakesTheTargetsPositionParentAndRoundedRotationAndSnapsOnRelease()
        {
            DragableSnapping snap = SnapPiece(false, out GameObject slot, "setParentMode", ParentSetting.CHILD);
            int snaps = 0;
            snap.onSnap.AddListener(() => snaps++);
            Near(slot.transform.position, snap.transform.position);
            Assert.Equal(slot.transform, snap.transform.parent);
            Near(new Vector3(0f, 90f, 0f), snap.transform.eulerAngles);
            Set(snap, "setParentMode", ParentSetting.SIBLING);
            Host.Frame();
            Assert.Equal(slot.transform.parent, snap.transform.parent);
            Set(snap, "setParentMode", ParentSetting.ROOT);
            Host.Frame();
            Assert.Equal(slot.transform.root, snap.transform.parent);

            Set(snap, "snapRounding", 0f);
            Set(snap, "rotationSnapping", new RotationAxisToggle { y = true, w = true });
            slot.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
            snap.transform.rotation = Quaternion.identity;
            Host.Frame();
            Assert.Equal(30f, snap.transform.eulerAngles.y, 3);
            Host.SetButton("Fire1", false);
            Host.Frame();
            Assert.Equal(1, snaps);
        }

        [Fact]
        public void SnappingSkipsTargetsWithChildrenWhenAsked()
        {
            DragableSnapping snap = SnapPiece(false, out GameObject slot, "ignoreSnappingIfHasChildren", true, "setParentMode", ParentSetting.CHILD);
            Assert.True(snap.IsSnapped);
            Host.Reset();
            snap = SnapPiece(true, out slot, "ignoreSnappingIfHasChildren", true);
            Assert.False(snap.IsSnapped);
            Near(Vector3.zero, snap.transform.position);
        }

        [Fact]
        public void GroundedControlReportsAnyAllAndTheFirstLeafsContact()
        {
            GameObject ground = Box("Ground", new Vector3(0f, -1f, 0f), new Vector3(10f, 1f, 10f));
            RaycastSpring a = Add<RaycastSpring>(new GameObject("A"));
            RaycastSpring b = Add<RaycastSpring>(new GameObject("B"));
            b.transform.position = new Vector3(3f, 2f, 0f);
            GroundedControl grounded = Add<GroundedControl>(new GameObject("Car"), "contactObjects", new Object[] { a, b });
            Host.Frame();
            Assert.True(grounded.Contacting);
            Assert.False(grounded.ContactedAll);
            Assert.Equal(ground.transform, grounded.Contact);
            Near(new Vector3(0f, -0.5f, 0f), grounded.ContactPoint);
            b.transform.position = new Vector3(3f, 0f, 0f);
            Host.Frame();
            Assert.True(grounded.ContactedAll);
        }

        [Fact]
        public void MouseControlsPushAndTurnTheBodyInItsOwnAxesInvertedAndSwapped()
        {
            GameObject go = new GameObject("Ship");
            go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Rigidbody body = Body(go);
            Add<RigidbodyMouseMovement>(go, "inputObject", input);
            Add<RigidbodyMouseRotation>(go, "inputObject", input);
            Host.MousePosition = new Vector3(100f, 100f, 0f);
            Host.SetButton("Fire1", true);
            Host.Frame();
            Assert.Equal(Vector3.zero, body.velocity);
            Host.MousePosition = new Vector3(110f, 100f, 0f);
            Host.Frame();
            // Movement: (10, 0) inverted is -10 along the body's x, world +z; rotation: swapped to -10 about its y.
            Near(new Vector3(0f, 0f, 0.2f), body.velocity);
            Near(new Vector3(0f, -0.2f, 0f), body.angularVelocity, 0.01f);

            Host.SetButton("Fire1", false);
            body.velocity = body.angularVelocity = Vector3.zero;
            Host.SetButton("Vertical", true);
            Host.SetAxis("Vertical", 1f);
            Host.Frame();
            Near(new Vector3(0f, -0.02f, 0f), body.velocity);
            Near(new Vector3(0f, 0f, -0.02f), body.angularVelocity, 0.001f);
        }

        [Fact]
        public void MouseRotationRollsAboutTheBodysZ()
        {
            Rigidbody body = Body(new GameObject("Ship"));
            Add<RigidbodyMouseRotation>(body.gameObject, "inputObject", input);
            Host.SetButton("Roll", true);
            Host.SetAxis("Roll", 1f);
            Host.Frame();
            Assert.True(body.angularVelocity.z < -0.01f);
        }

        [Fact]
        public void RigidbodyMovementAppliesTheSummedInputsAtTheForcePointOnlyWhenGrounded()
        {
            GameObject go = new GameObject("Hover");
            go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Rigidbody body = Body(go);
            GameObject point = new GameObject("Point");
            point.transform.SetParent(go.transform, false);
            point.transform.localPosition = new Vector3(0f, 1f, 0f);
            Add<RaycastSpring>(go);
            Add<RigidbodyMovement>(go, "inputObject", input, "forcePosition", point.transform, "space", Space.Self,
                "controlInput", new[] { Axis("Vertical", Vector3.forward), Axis("Horizontal", Vector3.forward) });
            Host.SetAxis("Vertical", 1f);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            Assert.Equal(Vector3.zero, body.velocity);

            Box("Ground", new Vector3(0f, -1f, 0f), new Vector3(10f, 1f, 10f));
            Host.Frame();
            // 2 along the body's z (world +x) at a point 1 above: torque about world -z.
            Near(new Vector3(0.04f, 0f, 0f), body.velocity);
            Assert.True(body.angularVelocity.z < 0f);
        }

        [Fact]
        public void RigidbodyRotationTurnsOnInputWhenAllowedAndAutoRotatesToTheTarget()
        {
            Rigidbody body = Body(new GameObject("Craft"));
            RigidbodyRotation rotation = Add<RigidbodyRotation>(body.gameObject, "inputObject", input, "axis", Axis3.Y);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            Assert.Equal(Vector3.zero, body.angularVelocity);
            Set(rotation, "rotateWhenGrounded", GroundedMode.ALWAYS);
            Host.Frame();
            Assert.True(body.angularVelocity.y > 0f);

            body.angularVelocity = Vector3.zero;
            Set(rotation, "autoRotation", true);
            rotation.Target = new GameObject("Target").transform;
            rotation.Target.rotation = Quaternion.Euler(0f, 40f, 0f);
            Host.Frames(400);
            Assert.Equal(40f, body.transform.eulerAngles.y, 0);
            Assert.True(body.angularVelocity.magnitude < 0.05f);
        }

        [Fact]
        public void ExactMovementEasesToItsLocalDefaultPlusInputAndBack()
        {
            GameObject arm = new GameObject("Arm");
            arm.transform.position = new Vector3(10f, 0f, 0f);
            GameObject hand = new GameObject("Hand");
            hand.transform.SetParent(arm.transform, false);
            hand.transform.localPosition = new Vector3(1f, 0f, 0f);
            TransformExactMovement exact = Add<TransformExactMovement>(hand, "inputObject", input, "lerpMovement", true, "lerpMultiplier", 10f,
                "movementControls", new[] { Axis("Horizontal", Vector3.up) });
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            Near(new Vector3(1f, 0.2f, 0f), hand.transform.localPosition);
            Host.Frames(200);
            Near(new Vector3(1f, 1f, 0f), hand.transform.localPosition);
            Host.SetAxis("Horizontal", 0f);
            Host.Frames(200);
            Near(new Vector3(1f, 0f, 0f), hand.transform.localPosition);

            Set(exact, "lerpMovement", false);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            Near(new Vector3(1f, 1f, 0f), hand.transform.localPosition);
        }

        [Fact]
        public void TransformMovementMovesAlongThePivotFasterWithDistanceAndCarriesMomentum()
        {
            GameObject pivot = new GameObject("Pivot");
            pivot.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            GameObject eye = new GameObject("Eye");
            eye.transform.position = new Vector3(0f, 50f, 0f);
            TransformMovement move = Add<TransformMovement>(eye, "inputObject", input, "pivot", pivot.transform,
                "movementControls", new[] { Axis("Horizontal", Vector3.right) }, "increaseSensitivityWithDistance", true, "carryMomentum", true);
            Host.SetAxis("Horizontal", 1f);
            Host.Frame();
            // Along the pivot's right (world -z), 3 times faster at half the max distance.
            Near(new Vector3(0f, 50f, -3f), eye.transform.position);
            Host.SetAxis("Horizontal", 0f);
            Host.Frame();
            Near(new Vector3(0f, 50f, -3f - 3f / 1.05f), eye.transform.position);
            Set(move, "carryMomentum", false);
            Host.Frame();
            Near(new Vector3(0f, 50f, -3f - 3f / 1.05f), eye.transform.position);
        }
    }
}
