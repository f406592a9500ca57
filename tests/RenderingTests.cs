using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelreTor;
using UnityEngine;
using Xunit;
using Zenrovan;
using Zenrovan.Rendering;
using Zenrovan.Rendering.Meshes;
using Zenrovan.UI;
using PT = Zenrovan.MaterialPropertyEditing.PropertyType;

namespace Tests
{
    public class RenderingTests : HostTest
    {
        private static Material NewMaterial() => new Material(Shader.Find("Standard"));

        public class Receiver : MonoBehaviour
        {
            public List<string> received = new List<string>();

            private void Opened() => received.Add("Opened");

            private void Closed() => received.Add("Closed");
        }

        [Fact]
        public void PropertyModifierWritesEachLateUpdateAndEditingSetsAndReportsTheProperty()
        {
            Material material = NewMaterial();
            MaterialPropertyModifier modifier = new GameObject().AddComponent<MaterialPropertyModifier>();
            modifier.material = material;
            modifier.propertyName = "_Glow";
            modifier.value = 0.5f;
            Host.Frame();
            Assert.Equal(0.5f, material.GetFloat("_Glow"));

            material.SetColor("_Tint", new Color(0.1f, 0.2f, 0.3f, 0.4f));
            material.SetFloat("_Shininess", 0.7f);
            MaterialPropertyEditing editing = null;
            foreach ((PT type, string property, float expected) in new[] { (PT.FLOAT, "_Shininess", 0.7f), (PT.COLOR, "_Tint", 0f),
                (PT.COLOR_RED, "_Tint", 0.1f), (PT.COLOR_GREEN, "_Tint", 0.2f), (PT.COLOR_BLUE, "_Tint", 0.3f), (PT.COLOR_ALPHA, "_Tint", 0.4f) })
            {
                UnityFloatEvent onInitialize = new UnityFloatEvent();
                float reported = -1f;
                onInitialize.AddListener(v => reported = v);
                editing = Add<MaterialPropertyEditing>(new GameObject(), "material", material, "propertyType", type, "property", property, "OnInitialize", onInitialize);
                Assert.Equal(expected, reported);
            }

            editing.Red = 1f;
            editing.Green = 0.5f;
            editing.Blue = 0f;
            Assert.Equal(new Color(1f, 0.5f, 0f, 0.4f), material.GetColor("_Tint"));
            editing.ColorValue = Color.cyan;
            Assert.Equal(Color.cyan, material.GetColor("_Tint"));
            editing.Value = 3f;
            Assert.Equal(3f, material.GetFloat("_Tint"));
        }

        [Fact]
        public void ColorFadingEasesTowardTheDesiredColorAtEachIntervalAndLandsOnIt()
        {
            Material material = NewMaterial();
            material.SetColor("_Color", Color.black);
            MaterialColorFading fading = Add<MaterialColorFading>(new GameObject(), "effectMaterial", material, "lerpSpeed", 2f);
            fading.desiredColor = Color.red;

            Host.Frames(3);
            Assert.Equal(Color.black, material.GetColor("_Color"));
            Host.Frames(3);
            float first = material.GetColor("_Color").r;
            Host.Frames(5);
            float second = material.GetColor("_Color").r;
            Assert.InRange(first, 0.1f, 0.3f);
            Assert.InRange(second, first + 0.1f, 0.9f);
            Host.Frames(30);
            Assert.Equal(Color.red, material.GetColor("_Color"));
        }

        [Fact]
        public void AntiMovementTextureScrollsItsOwnMaterialAgainstThePlayersMovement()
        {
            Rigidbody body = new GameObject("Player") { tag = "Player" }.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.velocity = new Vector3(1f, 5f, 2f);

            Material shared = NewMaterial();
            MeshRenderer ground = new GameObject().AddComponent<MeshRenderer>(), other = new GameObject().AddComponent<MeshRenderer>();
            ground.sharedMaterial = other.sharedMaterial = shared;
            Add<AntiMovementTexture>(ground.gameObject, "targetPlayerRigidbody", true, "axisToMove", new AxisToggle { x = true, y = true, z = true },
                "multiplier", Vector3.one, "switchYXAxis", true);
            Add<AntiMovementTexture>(other.gameObject, "targetRigidbody", body, "axisToMove", new AxisToggle { x = true }, "multiplier", Vector3.one);
            Host.Frames(2);

            Assert.NotSame(shared, ground.sharedMaterial);
            Assert.Equal(Vector2.zero, shared.mainTextureOffset);
            Assert.Equal(new Vector2(-0.08f, -0.04f), ground.sharedMaterial.mainTextureOffset);
            Assert.Equal(new Vector2(-0.04f, 0f), other.sharedMaterial.mainTextureOffset);
        }

        [Fact]
        public void DeviceDependantMaterialsPickByTheDevicesMemory()
        {
            Material high = NewMaterial(), medium = NewMaterial(), low = NewMaterial();
            foreach ((int memory, Material expected) in new[] { (2048, high), (1024, medium), (512, low) })
            {
                Host.SetSystemMemorySize(memory);
                GameObject go = new GameObject();
                go.AddComponent<MeshRenderer>();
                Add<DeviceDependantMaterials>(go, "highQualityMaterial", high, "mediumQualityMaterial", medium, "lowQualityMaterial", low);
                Assert.Same(expected, go.GetComponent<Renderer>().sharedMaterial);
            }
        }

        [Fact]
        public void FlaresDimWithTheDistanceToTheTargetOrTheMainCamera()
        {
            GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, 10f);
            LensFlare single = Add<LensFlareScale>(new GameObject()).GetComponent<LensFlare>();

            GameObject group = new GameObject("Group");
            GameObject target = new GameObject("Target");
            target.transform.position = new Vector3(20f, 0f, 0f);
            LensFlare[] flares = new LensFlare[2];
            for (int i = 0; i < 2; i++)
            {
                flares[i] = new GameObject().AddComponent<LensFlare>();
                flares[i].transform.SetParent(group.transform, false);
                flares[i].brightness = i + 1;
            }
            Add<LensFlareGroupScale>(group, "target", target.transform, "intensity", 4f);
            Host.Frames(6);

            Assert.Equal(0.5f, single.brightness, 5);
            Assert.Equal(0.2f, flares[0].brightness, 5);
            Assert.Equal(0.4f, flares[1].brightness, 5);
        }

        [Fact]
        public void MeshCollectionGivesAndAppliesRandomMeshesAndMeshExtensionSetsUpItsRenderer()
        {
            Mesh[] meshes = { new Mesh { name = "A" }, new Mesh { name = "B" }, new Mesh { name = "C" } };
            MeshCollection collection = ScriptableObject.CreateInstance<MeshCollection>();
            Set(collection, "meshes", meshes);
            Assert.Same(meshes[new System.Random(7).Next(0, 3)], collection.GetRandom(new System.Random(7)));
            UnityEngine.Random.InitState(1);
            HashSet<object> given = new HashSet<object>(Enumerable.Range(0, 40).Select(_ => collection.GetRandom()));
            Assert.Equal(new HashSet<object>(meshes), given);
            GameObject holder = new GameObject();
            MeshFilter filter = holder.AddComponent<MeshFilter>();
            collection.Apply(holder);
            Assert.Contains(filter.sharedMesh, meshes);
            GameObject bare = new GameObject("Bare");
            Assert.True(Logged(() => collection.Apply(bare)).Count == 1 && bare.GetComponent<MeshFilter>() == null);

            Mesh shared = new Mesh();
            GameObject go = new GameObject();
            go.SetActive(false);
            go.AddComponent<MeshFilter>().sharedMesh = shared;
            SortingSetLayer layer = new SortingSetLayer();
            Set(layer, "sortingLayerName", "Front");
            Add<MeshExtension>(go, "markDynamic", true, "alterSortingOrder", true, "layer", layer, "orderInLayer", 3);
            go.SetActive(true);
            MeshRenderer renderer = go.GetComponent<MeshRenderer>();
            Assert.Equal("Front", renderer.sortingLayerName);
            Assert.Equal(3, renderer.sortingOrder);
            Mesh own = go.GetComponent<MeshFilter>().sharedMesh;
            Assert.NotSame(shared, own);
            Assert.True(Get<bool>(own, "dynamic"));
            Assert.False(Get<bool>(shared, "dynamic"));
        }

        [Fact]
        public void SmartEdgesOfAMeshKnowTheirNeighboursTrianglesAndVertices()
        {
            Mesh quad = new Mesh
            {
                vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) },
                triangles = new[] { 0, 1, 2, 0, 2, 3 }
            };
            SmartMesh mesh = new SmartMesh(quad);
            Assert.Equal((5, 2), (mesh.SmartEdges.Count, mesh.SmartTriangles.Count));

            SmartEdge diagonal = mesh.SmartEdges.Single(e => e.connectingTriangles.Length == 2);
            Assert.Same(diagonal, mesh.SmartTriangles[1].edges.First(e => e.Matches(diagonal)));
            Assert.Equal(4, diagonal.connectedEdges.Length);
            SmartEdge bottom = mesh.SmartEdges[0];
            Assert.Equal((3, 1), (bottom.connectedEdges.Length, bottom.connectingTriangles.Length));
            Assert.DoesNotContain(bottom, bottom.connectedEdges);

            SmartVertex origin = new SmartVertex(Vector3.zero), corner = new SmartVertex(new Vector3(1, 1, 0)), far = new SmartVertex(Vector3.one);
            Assert.True(diagonal.Matches(new SmartEdge(corner, origin)));
            Assert.True(diagonal.Matches(new SmartEdge(origin, corner)));
            Assert.False(diagonal.Matches(new SmartEdge(origin, far)));
            Assert.True(diagonal.UsesVertex(origin) && diagonal.UsesVertices(far, corner, origin));
            Assert.False(diagonal.UsesVertex(far) || diagonal.UsesVertices(far, origin));

            SmartVertex x = diagonal.vertexX;
            diagonal.CorrectVertexReference(new SmartVertex(x.point), far);
            Assert.Same(x, diagonal.vertexX);
            diagonal.CorrectVertexReference(x, far);
            Assert.Same(far, diagonal.vertexX);

            SmartTriangle added = new SmartTriangle(bottom, bottom, bottom);
            bottom.AddConnectedTriangle(added);
            Assert.Equal(2, bottom.connectingTriangles.Length);
            Assert.Same(added, bottom.connectingTriangles[0]);
        }

        [Fact]
        public void ParticleExtensionChangesTheStartColor()
        {
            GameObject go = new GameObject();
            ParticleSystem system = go.AddComponent<ParticleSystem>();
            ParticleSystemExtension extension = Add<ParticleSystemExtension>(go, "colors", new[] { Color.red, Color.blue });
            extension.ChangeColor(1);
            Assert.Equal(Color.blue, system.main.startColor.color);
        }

        [Fact]
        public void TextExtensionShowsTheNumber()
        {
            TextExtension text = new GameObject().AddComponent<TextExtension>();
            text.SetIntValue(42);
            Assert.Equal("42", text.text);
            text.SetFloatValue(2.5f);
            Assert.Equal(2.5f, float.Parse(text.text));
        }

        [Fact]
        public void RandomStateMachinePicksEachAnimationInRange()
        {
            Animator animator = new GameObject().AddComponent<Animator>();
            RandomStateMachine machine = ScriptableObject.CreateInstance<RandomStateMachine>();
            Set(machine, "parameterName", "Variant");
            Set(machine, "animationCount", 3);
            UnityEngine.Random.InitState(5);
            HashSet<int> picked = new HashSet<int>();
            for (int i = 0; i < 40; i++)
            {
                machine.OnStateMachineEnter(animator, 0);
                picked.Add(animator.GetInteger("Variant"));
            }
            Assert.Equal(new HashSet<int> { 0, 1, 2 }, picked);
        }

        [Fact]
        public void StateMachineEventsSendTheirMessagesToTheAnimatorAndUpwards()
        {
            Receiver above = new GameObject().AddComponent<Receiver>();
            Animator animator = new GameObject().AddComponent<Animator>();
            animator.transform.SetParent(above.transform, false);
            Receiver own = animator.gameObject.AddComponent<Receiver>();

            StateMachineEvents events = ScriptableObject.CreateInstance<StateMachineEvents>();
            Set(events, "onStateEnterMethod", "Opened");
            events.OnStateEnter(animator, default, 0);
            events.OnStateExit(animator, default, 0);
            Assert.Equal(new[] { "Opened" }, own.received);
            Assert.Empty(above.received);

            Set(events, "sendMessageUpwards", true);
            Set(events, "onStateExitMethod", "Closed");
            events.OnStateEnter(animator, default, 0);
            events.OnStateExit(animator, default, 0);
            Assert.Equal(new[] { "Opened", "Opened", "Closed" }, own.received);
            Assert.Equal(new[] { "Opened", "Closed" }, above.received);
        }

        [Fact]
        public void ScreenshotCapturesFramesGrabsOneAndEasesTime()
        {
            string before = Directory.GetCurrentDirectory();
            string work = Path.Combine(Path.GetTempPath(), "rendering-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(work, "Captures", "Shots"));
            Directory.SetCurrentDirectory(work);
            Host.SetScreenSize(8, 4);
            try
            {
                void Tap(KeyCode key)
                {
                    Host.PressKey(key);
                    Host.Frame();
                    Host.ReleaseKey(key);
                }
                new GameObject().AddComponent<Screenshot>().folder = "Shots";
                string folder = Path.Combine(work, "Captures", "Shots1");
                Tap(KeyCode.S);
                Host.Frame();
                Assert.Equal(60, Time.captureFramerate);
                Tap(KeyCode.S);
                Assert.Equal(new[] { "0001 shot.png", "0002 shot.png" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(0, Time.captureFramerate);

                byte[] png = File.ReadAllBytes(Path.Combine(folder, "0001 shot.png"));
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
                Assert.Equal(new byte[] { 0, 0, 0, 16, 0, 0, 0, 8 }, png.Skip(16).Take(8));

                Tap(KeyCode.G);
                Host.Frame();
                Assert.Equal(3, Directory.GetFiles(folder).Length);

                Tap(KeyCode.X);
                float slowest = 1f;
                for (int i = 0; i < 500; i++)
                {
                    Host.Frame();
                    slowest = Mathf.Min(slowest, Time.timeScale);
                }
                Assert.InRange(slowest, 0.01f, 0.011f);
                Assert.InRange(Time.timeScale, 0.99f, 1f);
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
                Host.SetScreenSize(1920, 1080);
                Directory.Delete(work, true);
            }
        }

        [Fact]
        public void SplashSetsVSyncAndTheCameraZoomsWithTheAspect()
        {
            QualitySettings.vSyncCount = 0;
            new GameObject().AddComponent<SplashScreen>();
            Host.Frame();
            Assert.Equal(1, QualitySettings.vSyncCount);

            GameObject go = new GameObject();
            go.AddComponent<Camera>().fieldOfView = 60f;
            Add<CameraZoomWithAspect>(go, "multiplier", 2f);
            Assert.Equal(60f + 2f * 1080f / 1920f, go.GetComponent<Camera>().fieldOfView, 4);
        }
    }
}
