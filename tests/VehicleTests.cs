/*
 * Builds cars in a scene and checks how their vehicle components behave: gearbox, motor, two kinds
 * of controller, grounding, displays, engine audio, wheels and health. Each test uses the helpers
 * below to assemble a car, activates it and steps frames through Host. It then asserts on physics,
 * gear, torque, UI and damage values. Expected numbers are built from the settings given here, and
 * several of them use a frame step of 0.02. Shift checks the gearbox's shift delay on every shift
 * that the tests make.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Zenrovan;
using Zenrovan.Audio;
using Zenrovan.FauxPhysics;
using Zenrovan.UserInput;
using Zenrovan.Vehicle;

namespace Tests
{
    public class VehicleTests : HostTest
    {
        private static GameObject Child(GameObject parent, float x, float y = 0f)
        {
            GameObject go = new GameObject("Child");
            // With worldPositionStays false, the child keeps the local transform it is given, so
            // the position set next is relative to the parent.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        // A ground whose top is y = 0.4 and an inactive body 0.4 above it, without gravity.
        private static GameObject Body(float mass = 10f)
        {
            new GameObject("Ground").AddComponent<BoxCollider>().transform.localScale = new Vector3(1000f, 0.8f, 1000f);
            GameObject car = new GameObject("Car");
            // The car stays inactive so that its Rigidbody and the components each test adds can
            // be configured before activation runs their start-up code. Every test calls
            // SetActive(true) itself.
            car.SetActive(false);
            car.transform.position = Vector3.up * 0.8f;
            Rigidbody body = car.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.mass = mass;
            return car;
        }

        private static WheelCollider Wheel(GameObject car, float x, float y = 0f) => Child(car, x, y).AddComponent<WheelCollider>();

        /// <summary>
        /// A gear shifts down at 0.2 unless told otherwise. The tests read a gear's name to see
        /// which gear is engaged.
        /// </summary>
        private static Gearbox.Gear G(string name, float max, float down = 0.2f) => new Gearbox.Gear { name = name, maxSpeed = max, shiftDownPoint = down };

        /// <summary>
        /// Every box gets the same reverse gear, R, with a top speed of 5, which the reversing
        /// assertions rely on.
        /// </summary>
        private static Gearbox Box(GameObject car, bool automatic, params Gearbox.Gear[] gears) =>
            Add<Gearbox>(car, "automatic", automatic, "forwardGears", gears, "reverseGear", G("R", 5f));

        // Torque 1 at rest falling to 0 at the top of the gear; maxPower 100.
        private static Motor Motor(GameObject go) => Add<Motor>(go, "inputObject", ScriptableObject.CreateInstance<CrossPlatformUserInput>(),
            "torqueCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));

        private static Array Brakes(float power, params WheelCollider[] wheels)
        {
            // BrakeWheel is not public, so its type is fetched by reflection and instances are
            // created with nonPublic set to true. Array.CreateInstance gives an array typed by
            // that element, so it fits the brakingWheels and handbrakeWheels settings.
            Type type = typeof(VehicleController).GetNestedType("BrakeWheel", BindingFlags.NonPublic);
            Array brakes = Array.CreateInstance(type, wheels.Length);
            // Every entry gets the same power. A wheel listed in two arrays gets one BrakeWheel in
            // each.
            for (int i = 0; i < wheels.Length; i++) brakes.SetValue(Set(Activator.CreateInstance(type, true), "wheelCollider", wheels[i], "power", power), i);
            return brakes;
        }

        // Waits the shift out: until shiftDelay has passed the gear stays and no power flows.
        private static string Shift(Gearbox box, Action shift, float input = 1f)
        {
            string before = box.CurrentGear.name;
            shift();
            // Zero power at full input shows the drive is cut as soon as the shift starts.
            Assert.Equal(0f, box.GetAppliedPower(100f, input));
            Host.Frames(3);
            // The old gear must still be engaged after three frames and the new one after four
            // more, so the delay ends between the fourth and the seventh frame.
            Assert.Equal(before, box.CurrentGear.name);
            Host.Frames(4);
            return box.CurrentGear.name;
        }

        [Fact]
        public void VehicleControllerDrivesBrakesAndReversesOnTheGround()
        {
            GameObject go = Body();
            WheelCollider[] wheels = { Wheel(go, -1f), Wheel(go, 1f) };
            wheels[1].transform.localRotation = Quaternion.Euler(0f, 60f, 0f);
            go.AddComponent<Animator>();
            Motor(go);
            Box(go, true, new Gearbox.Gear { name = "1", shiftDownPoint = 0.25f });
            VehicleController car = Add<VehicleController>(go, "driveWheels", wheels, "animate", true,
                "brakingWheels", Brakes(1000f, wheels), "handbrakeWheels", Brakes(300f, wheels[1]));
            Rigidbody body = go.GetComponent<Rigidbody>();
            go.SetActive(true);
            Host.Frame();
            // From rest, positive AutoInput moves the car forward: after ten frames the speed must
            // exceed 1 and keep rising over five more.
            for (int i = 0; i < 10; i++) { car.AutoInput(1f); Host.Frame(); }
            float speed = body.velocity.z;
            Host.Frames(5);
            Assert.True(speed > 1f && body.velocity.z > speed && wheels[0].motorTorque > 0f);

            body.velocity = Vector3.forward * 10f;
            Host.Frame();
            car.Accelerate(0.8f);
            // At 10 forward the torque point is 0.5. The expected 20 per wheel matches 100 ×
            // curve(0.5) = 0.5 × input 0.8, split over the two drive wheels.
            Assert.Equal(0.5f, car.TorquePoint, 3);
            Assert.Equal(new[] { 20f, 20f }, Array.ConvertAll(wheels, w => (float)Math.Round(w.motorTorque, 3)));
            Assert.Equal(0.8f, go.GetComponent<Animator>().GetFloat(Animator.StringToHash("Acceleration")));
            body.velocity = Vector3.forward * 25f;
            Host.Frame();
            // At 25 forward, full throttle gives no motor torque.
            car.AutoInput(1f);
            Assert.Equal(0f, wheels[0].motorTorque);
            // Negative input while rolling forward brakes instead of reversing. Wheel 0 gets 1000
            // × 0.5 = 500, while wheel 1, which is also a handbrake wheel, shows the handbrake's
            // 300 × 1 instead.
            car.AutoInput(-0.5f);
            car.Handbrake(1f);
            Assert.Equal(new[] { 500f, 300f }, Array.ConvertAll(wheels, w => w.brakeTorque));

            car.Handbrake(0f);
            body.velocity = Vector3.zero;
            Host.Frame();
            // From rest, holding negative input for ten frames engages R. The wheels then drive
            // backwards with no brake torque and the body moves backwards.
            for (int i = 0; i < 10; i++) { car.AutoInput(-1f); Host.Frame(); }
            Assert.Equal("R", go.GetComponent<Gearbox>().CurrentGear.name);
            Assert.True(wheels[0].motorTorque < 0f && wheels[0].brakeTorque == 0f && body.velocity.z < 0f);
        }

        [Fact]
        public void GearboxShiftsAfterTheDelayAndPassesPowerInAMatchingGear()
        {
            GameObject car = Body();
            RigidbodyVehicleExtension monitor = car.AddComponent<RigidbodyVehicleExtension>();
            // In the automatic box, gear 2 shifts down below 0.4. The manual box keeps the default
            // of 0.2.
            Gearbox box = Box(car, true, G("1", 10f), G("2", 20f, 0.4f));
            Gearbox manual = Box(Body(), false, G("1", 10f), G("2", 20f));
            manual.gameObject.AddComponent<RigidbodyVehicleExtension>();
            car.SetActive(true);
            manual.gameObject.SetActive(true);
            Host.Frame();
            int changes = 0;
            // The listener is attached after the first frame, so any gear chosen at start-up is
            // not counted. The four changes counted are 2, 1, R and 1.
            box.onGearChanged.AddListener(() => changes++);
            Assert.Equal("1", box.CurrentGear.name);
            // A speed ratio of 0.96 with forward input shifts up, and the monitor's MaxSpeed then
            // follows gear 2's 20.
            Assert.Equal("2", Shift(box, () => box.CheckToChangeGear(0.96f, 1f)));
            Assert.Equal(20f, monitor.MaxSpeed);
            Assert.Equal(100f, box.GetAppliedPower(100f, 1f));
            // The expected −10 equals −100 × 0.1.
            Assert.Equal(-10f, box.GetAppliedPower(-100f, -1f, 0.1f));
            // 0.3 is below gear 2's shift-down point of 0.4, so the box drops to gear 1 and
            // MaxSpeed goes back to 10.
            Assert.Equal("1", Shift(box, () => box.CheckToChangeGear(0.3f, 1f)));
            Assert.Equal(10f, monitor.MaxSpeed);
            // Negative input at low speed selects R. Shift is given −1 so its zero-power check
            // uses reverse input.
            Assert.Equal("R", Shift(box, () => box.CheckToChangeGear(0.1f, -1f), -1f));
            // In R, power of 100 with negative input comes out as −100, and forward input gives
            // nothing.
            Assert.Equal(-100f, box.GetAppliedPower(100f, -1f));
            Assert.Equal(0f, box.GetAppliedPower(100f, 1f));
            // Leaving R for gear 1 with forward input takes effect at once, since the next
            // assertion runs without waiting any frames.
            box.CheckToChangeGear(0.1f, 1f);
            Assert.Equal("1", box.CurrentGear.name);
            Assert.Equal(4, changes);
            // ChangeUpGear on the manual box lands in gear 1 after the same delay.
            Assert.Equal("1", Shift(manual, manual.ChangeUpGear));
        }

        [Fact]
        public void MotorPowerBackfiresAndBoostWhileHeld()
        {
            Motor motor = Set(Motor(new GameObject()), "backfireChance", 1f);
            int backfires = 0;
            ((UnityEvent)Get<object>(motor, "backfireListeners")).AddListener(() => backfires++);
            Host.Frames(20);
            // The expected 25 is 100 × curve(0.5) = 0.5 × 0.5. This fits a first argument of
            // throttle and a second of torque point, as the later 100 at (1, 0) also does.
            Assert.Equal(25f, motor.CalculatePower(0.5f, 0.5f), 3);
            motor.CalculatePower(1f, 0.2f);
            motor.CalculatePower(1f, 1f);
            // The counts after each group fix how many backfires this sequence of calls produces.
            // The third one arrives even though backfireChance is set to 0 just before the last
            // call.
            Assert.Equal(1, backfires);
            Host.Frames(20);
            motor.CalculatePower(1f, 1f);
            Host.Frames(20);
            motor.CalculatePower(1f, 0.9f);
            Assert.Equal(2, backfires);
            motor.CalculatePower(0f, 0.9f);
            Host.Frames(20);
            Set(motor, "backfireChance", 0f).CalculatePower(1f, 1f);
            Assert.Equal(3, backfires);

            motor.AddBoost(10f);
            // Adding 10 leaves the boost level at 5.
            Assert.Equal(5f, motor.BoostLevel);
            Host.SetButton("Boost", true);
            Host.Frames(10);
            // Holding boost raises full-throttle power at torque point 0 from 100 to 150.
            // Releasing it restores 100, and the level has fallen from 5 to 4.8 over the frames it
            // was held.
            Assert.Equal(150f, motor.CalculatePower(1f, 0f), 3);
            Host.SetButton("Boost", false);
            Host.Frame();
            Assert.Equal(100f, motor.CalculatePower(1f, 0f), 3);
            Assert.Equal(4.8f, motor.BoostLevel, 3);
            motor.AddBoost(-10f);
            motor.ShutDown();
            // Draining the boost and shutting down must leave level plus power at a total of zero.
            Assert.Equal(0f, motor.BoostLevel + motor.CalculatePower(1f, 0.5f));
        }

        [Fact]
        public void ArcadeCarPushesBrakesReversesTurnsAndIsCapped()
        {
            GameObject go = Body(1f);
            Wheel(go, 0f);
            Gearbox box = Box(go, false, G("1", 10f), G("2", 20f));
            ArcadeVehicleController car = Add<ArcadeVehicleController>(go, "accelerationPoint", Child(go, 0f).transform, "dragCoefficient", 0.01f);
            Rigidbody body = go.GetComponent<Rigidbody>();
            go.SetActive(true);
            Host.Frame();
            // Before the first up-shift the manual box passes no power, so a push of 100 leaves
            // the body at rest.
            car.Accelerate(100f);
            Host.Frame();
            Assert.Equal(0f, body.velocity.z);
            Shift(box, box.ChangeUpGear);
            car.Accelerate(100f);
            car.Turn(1f);
            Host.Frame();
            // The expected 0.04 is 2 × 0.02, one frame's step. Turning at this speed adds no
            // rotation.
            Assert.Equal(2f * 0.02f, body.velocity.z, 4);
            Assert.Equal(Vector3.zero, body.angularVelocity);

            body.velocity = new Vector3(2f, 0f, 50f);
            Host.Frame();
            // Drag follows speed: 0.01 × about 50 gives 0.5. The speed is clamped to just under
            // gear 1's top speed of 10.
            Assert.Equal(0.5f, body.drag, 3);
            Assert.InRange(body.velocity.magnitude, 9.8f, 10f);
            car.Turn(1f);
            Host.Frame();
            // Turning at speed yaws the body and cuts the sideways part of the velocity below 0.3.
            // That part is about 2 × 10 / 50 = 0.4 after the clamp.
            Assert.True(body.angularVelocity.y > 0f && body.velocity.x < 0.3f);
            float speed = body.velocity.z;
            car.ContextBrake(1f);
            Host.Frame();
            // Braking must slow the car more than drag alone, which would leave speed × (1 − drag
            // × 0.02). The check adds a margin of 0.03.
            Assert.True(body.velocity.z < speed * (1f - body.drag * 0.02f) - 0.03f);
            body.velocity = body.angularVelocity = Vector3.zero;
            Host.Frame();
            // At rest, a strong brake input reverses the car instead of holding it.
            car.ContextBrake(50f);
            Host.Frame();
            Assert.True(body.velocity.z < 0f);
        }

        [Fact]
        public void SpeedRatioAndGroundedFromTheWheels()
        {
            GameObject go = Body();
            Wheel(go, -1f);
            // This wheel sits 2 above the first, out of reach of the ground, so Grounded holds but
            // GroundedAll does not.
            Wheel(go, 1f, 2f);
            RigidbodyVehicleExtension ext = go.AddComponent<RigidbodyVehicleExtension>();
            go.SetActive(true);
            ext.MaxSpeed = 20f;
            // Moving backwards at 10 with MaxSpeed 20 gives a ratio of 0.5, so reversing does not
            // make the ratio negative.
            go.GetComponent<Rigidbody>().velocity = Vector3.back * 10f;
            Host.Frames(2);
            Assert.True(ext.SpeedRatio == 0.5f && ext.Grounded && !ext.GroundedAll);
            // With CanMove false the ratio becomes 0.
            ext.CanMove = false;
            Host.Frame();
            Assert.Equal(0f, ext.SpeedRatio);
        }

        [Fact]
        public void GroundedControlStatesAndEventsFromItsSprings()
        {
            GameObject go = Body();
            // The high spring sits 5 up, off the ground. The low spring is at the body's origin.
            RaycastSpring low = Child(go, 0f).AddComponent<RaycastSpring>(), high = Child(go, 0f, 5f).AddComponent<RaycastSpring>();
            Zenrovan.Vehicle.GroundedControl control = Add<Zenrovan.Vehicle.GroundedControl>(go,
                "controlSprings", new[] { low, high }, "driveSprings", new[] { high, low }, "groundedSprings", new[] { high });
            List<string> events = new List<string>();
            // Each listener records the event name plus its value, such as "OnDriveTrue".
            foreach (string name in new[] { "OnControl", "OnDrive", "OnGrounded" }) ((UnityBoolEvent)Get<object>(control, name)).AddListener(v => events.Add(name + v));
            go.SetActive(true);
            Host.Frames(2);
            // With high off the ground and low on it, only the drive set counts as grounded.
            Assert.True(!control.ControlGrounded && control.DriveGrounded && !control.Grounded);
            // Events come three per frame whether or not the state changed: six entries after two
            // frames, so GetRange(3, 3) reads the second frame's.
            Assert.Equal(new[] { "OnControlFalse", "OnDriveTrue", "OnGroundedFalse" }, events.GetRange(3, 3));
            high.transform.localPosition = Vector3.zero;
            Host.Frame();
            // Lowering high to the origin grounds every set, and the third frame adds three more
            // entries, making nine.
            Assert.True(control.ControlGrounded && control.Grounded && events.Count == 9);
        }

        [Fact]
        public void DisplaysShowBoostNewGearRpmAndLimiter()
        {
            GameObject car = Body();
            car.AddComponent<RigidbodyVehicleExtension>();
            Motor motor = Motor(car);
            Gearbox box = Box(car, false, G("1", 10f), G("2", 20f));
            car.SetActive(true);
            Text gear = Add<GearDisplay>(new GameObject(), "targetGearbox", box).GetComponent<Text>();
            Slider boost = Add<BoostDisplay>(new GameObject(), "motorBoost", motor).GetComponent<Slider>();
            Text rpm = new GameObject().AddComponent<Text>();
            Add<MotorDisplay>(new GameObject(), "targetMotor", motor, "rpmDisplay", rpm, "unitMultiplier", 1000f);
            GameObject slider = Add<MotorRPMSlider>(new GameObject(), "motorSimulator", motor, "limiterClip", new AnimationClip { name = "Flash" }).gameObject;
            Animation flash = slider.GetComponent<Animation>();
            Host.Frame();
            // The gear display is empty before the manual box's first up-shift.
            Assert.Equal("", gear.text);
            Assert.Equal("1", Shift(box, box.ChangeUpGear));
            Assert.Equal("1", gear.text);

            motor.AddBoost(2.5f);
            motor.TorquePoint = 0.3f;
            Host.Frame();
            // The expected 0.5 is 2.5 out of the 5 at which the boost level stops.
            Assert.Equal(0.5f, boost.value);
            // "1300rpm" matches (1 + 0.3) × unitMultiplier 1000.
            Assert.Equal("1300rpm", rpm.text);
            Assert.Equal(0.35f, slider.GetComponent<Slider>().value, 4);
            Assert.False(flash.IsPlaying("Flash"));
            // Near the top of the range the limiter clip plays; back at 0.5 it stops.
            motor.TorquePoint = 0.99f;
            Host.Frame();
            Assert.True(flash.IsPlaying("Flash"));
            motor.TorquePoint = 0.5f;
            Host.Frame();
            Assert.False(flash.IsPlaying("Flash"));
        }

        /// <summary>
        /// Each layer gets a one-second mono clip (44100 samples at 44100 Hz) and a looping
        /// setting.
        /// </summary>
        private static EngineAudio.RPMAudio Layer(string clip, float rpm, float desiredInput, bool active) => new EngineAudio.RPMAudio
        {
            clip = AudioClip.Create(clip, 44100, 1, 44100, false), setting = Set(new AudioSetting(), "loop", true),
            rpm = rpm, desiredInput = desiredInput, active = active
        };

        [Fact]
        public void EngineAudioLayersFollowTorquePointAndThrottle()
        {
            GameObject car = Body();
            Motor motor = Motor(car);
            // High is active and set for full throttle at 0.8; Idle is inactive.
            EngineAudio engine = Add<EngineAudio>(car, "rpmAudios", new[] { Layer("High", 0.8f, 1f, true), Layer("Idle", 0.2f, 0f, false) });
            car.SetActive(true);
            Host.SetAxis("Vertical", 1f);
            motor.TorquePoint = 0.8f;
            Host.Frames(2);
            AudioSource[] sources = car.GetComponents<AudioSource>();
            // There is one AudioSource per layer, in the order of rpmAudios, and only the active
            // layer plays.
            Assert.Equal(new[] { "High", "Idle" }, Array.ConvertAll(sources, a => a.clip.name));
            Assert.True(sources[0].isPlaying && !sources[1].isPlaying);
            Assert.Equal(1f, sources[0].volume, 4);
            Assert.Equal(0.8f + 0.4f * 0.25f / 0.45f, sources[0].pitch, 4);
            motor.TorquePoint = 0.675f;
            Host.Frame();
            // Moving the torque point off the layer's rpm lowers its volume: 0.675 gives √0.5.
            Assert.Equal(Mathf.Sqrt(0.5f), sources[0].volume, 4);
            Host.SetAxis("Vertical", 0f);
            Host.Frame();
            // With the throttle released, the layer that expects full input goes silent.
            Assert.Equal(0f, sources[0].volume);
            // Setting Playing to false stops every source. Setting it back to true restarts only
            // the active one.
            engine.Playing = false;
            Host.Frames(2);
            Assert.False(sources[0].isPlaying || sources[1].isPlaying);
            engine.Playing = true;
            Host.Frame();
            Assert.True(sources[0].isPlaying && !sources[1].isPlaying);
        }

        [Fact]
        public void SteeringTurnsTheSteerWheelsByInputTimesTheMaximumAngle()
        {
            GameObject go = Body();
            WheelCollider[] wheels = { Wheel(go, 0f) };
            Motor(go);
            Box(go, true, G("1", 20f));
            VehicleController car = Add<VehicleController>(go, "driveWheels", wheels, "steerWheels", wheels, "maxSteerAngle", 40f);
            RollingWheel shown = Add<RollingWheel>(new GameObject(), "wheelCollider", wheels[0]);
            go.SetActive(true);
            Host.Frame();
            car.Steer(-0.5f);
            for (int i = 0; i < 10; i++) { car.Accelerate(1f); Host.Frame(); }
            // Steer(−0.5) with a maxSteerAngle of 40 gives −20°, so the body ends up moving along
            // forward turned by −20° about y.
            Near(Quaternion.Euler(0f, -20f, 0f) * Vector3.forward, go.GetComponent<Rigidbody>().velocity.normalized);
            // The shown wheel follows the collider's steer angle, and −20 reads as 340 in
            // eulerAngles.
            Assert.Equal(340f, shown.transform.eulerAngles.y, 3);
        }

        [Fact]
        public void FourBrakingWheelsBringARollingCarToRestAndKeepItThere()
        {
            GameObject go = Body();
            WheelCollider[] wheels = { Wheel(go, -1.5f), Wheel(go, -0.5f), Wheel(go, 0.5f), Wheel(go, 1.5f) };
            Motor(go);
            Box(go, true, G("1", 20f));
            VehicleController car = Add<VehicleController>(go, "driveWheels", wheels, "brakingWheels", Brakes(1000f, wheels));
            Rigidbody body = go.GetComponent<Rigidbody>();
            go.SetActive(true);
            body.velocity = Vector3.forward * 3f;
            // The brake is applied before the first frame, and the forward speed must read 0 from
            // the first step through the fourth.
            car.Brake(1f);
            for (int i = 0; i < 4; i++)
            {
                Host.Frame();
                Assert.Equal(0f, body.velocity.z, 4);
            }
        }

        [Fact]
        public void WheelsSpinSmokeSteerAndFollowTheirColliders()
        {
            GameObject car = Body();
            RigidbodyVehicleExtension monitor = car.AddComponent<RigidbodyVehicleExtension>();
            Motor motor = Motor(car);
            GameObject drive = Child(car, 0f), free = Child(car, 0f), plain = Child(car, 0f);
            ParticleSystem smoke = new GameObject().AddComponent<ParticleSystem>();
            Set(drive.AddComponent<FauxWheelMovement>(), "spring", drive.AddComponent<RaycastSpring>(), "driveWheel", true, "rollingWheel", true, "smokeEffect", smoke);
            FauxWheelMovement steer = Set(free.AddComponent<FauxWheelMovement>(), "rollingWheel", true);
            plain.AddComponent<WheelMovement>();
            RollingWheel rolling = Add<RollingWheel>(new GameObject(), "wheelCollider", Wheel(car, 2f));
            car.SetActive(true);
            Host.Frame();
            // The visual wheel follows its collider: x 2 from the collider and y 0.9.
            Assert.Equal(new Vector3(2f, 0.9f, 0f), rolling.transform.position);
            monitor.MaxSpeed = 20f;
            motor.TorquePoint = 0.5f;
            car.GetComponent<Rigidbody>().velocity = Vector3.back * Mathf.PI;
            Host.Frames(2);
            Assert.Equal(car.transform.position.z, rolling.transform.position.z, 4);
            // The drive wheel turns as if rolling at 10, which is torque point 0.5 × MaxSpeed 20,
            // rather than at π. The free and plain wheels turn 360° per second at speed π over two
            // frames of 0.02, backwards, so their angles wrap below 360.
            Assert.Equal(360f - 2f * 10f / Mathf.PI * 360f * 0.02f, drive.transform.localEulerAngles.x, 2);
            Assert.Equal(360f - 2f * 360f * 0.02f, free.transform.localEulerAngles.x, 2);
            Assert.Equal(360f - 2f * 360f * 0.02f, plain.transform.localEulerAngles.x, 2);
            // Smoke follows the gap between the drive wheel's spin and the real speed. At torque
            // point 0.05 there is none.
            Assert.Equal(10f * (0.5f * (20f - Mathf.PI) - 1f), smoke.emission.rateOverTime.constant, 3);
            motor.TorquePoint = 0.05f;
            Host.Frame();
            Assert.Equal(0f, smoke.emission.rateOverTime.constant);
            // UpdateDirection sets an absolute angle: repeating 30 stays at 30, and 10 brings it
            // back to 10.
            steer.UpdateDirection(30f);
            steer.UpdateDirection(30f);
            Assert.Equal(30f, steer.transform.localEulerAngles.y, 3);
            steer.UpdateDirection(10f);
            Assert.Equal(10f, steer.transform.localEulerAngles.y, 3);
        }

        [Fact]
        public void WheelParticlesFollowTheSlipOverTheThreshold()
        {
            GameObject car = Body();
            WheelCollider wheel = Wheel(car, 0f);
            car.SetActive(true);
            ParticleSystem particles = Add<WheelParticles>(new GameObject(), "wheelCollider", wheel).GetComponent<ParticleSystem>();
            // Negative slip still produces particles. Over 60 frames the lifetime and the rate
            // settle at 5, and slip 0.2 brings both to 0.
            Host.SetWheelSlip(wheel, -0.5f);
            Host.Frames(60);
            Assert.Equal(5f, particles.main.startLifetime.constant);
            Assert.Equal(5f, particles.emission.rateOverTime.constant, 2);
            Host.SetWheelSlip(wheel, 0.2f);
            Host.Frames(60);
            Assert.Equal(0f, particles.main.startLifetime.constant);
            Assert.Equal(0f, particles.emission.rateOverTime.constant, 2);
        }

        [Fact]
        public void VehicleHealthHurtByDamagingContacts()
        {
            GameObject car = Body();
            car.AddComponent<RigidbodyExtension>();
            PhysicMaterial rock = new PhysicMaterial();
            Material damage = new Material(Shader.Find("Standard"));
            VehicleHealth health = Add<VehicleHealth>(car, "damagingMaterials", new[] { rock }, "applyShaderDamage", true,
                "damageMaterial", damage, "collisionStayDamage", 15f);
            Collider wall = new GameObject().AddComponent<BoxCollider>();
            MeshRenderer paint = car.AddComponent<MeshRenderer>();
            paint.sharedMaterial = damage;
            car.SetActive(true);
            Host.Frame();
            // The painted material starts with alpha 0.
            Assert.Equal(0f, paint.sharedMaterial.GetColor("_Color").a);
            // Hit sends a collision with the wall straight to the car's message handlers, with
            // speed and impulse along z.
            void Hit(string message, float speed, float impulse) => car.SendMessage(message, Host.MakeCollision(wall, Vector3.forward * speed, Vector3.forward * impulse));
            // The wall has no material yet, so this impulse does no harm.
            Hit("OnCollisionEnter", 0f, 10f);
            wall.sharedMaterial = rock;
            // An impulse of 2 against rock still leaves full health, while 10 takes it down to
            // 0.625.
            Hit("OnCollisionEnter", 0f, 2f);
            Assert.Equal(1f, health.HealthPercent);
            Hit("OnCollisionEnter", 0f, 10f);
            Assert.Equal(0.625f, health.HealthPercent, 4);
            // The painted alpha shows the damage taken, 1 − 0.625. It sits on a material separate
            // from damage, whose alpha stays 0.
            Assert.Equal(0.375f, paint.sharedMaterial.GetColor("_Color").a, 4);
            Assert.Equal(0f, damage.GetColor("_Color").a);
            // Three stay contacts at speed 30 do no damage; the fourth takes off 0.012.
            for (int i = 0; i < 3; i++) Hit("OnCollisionStay", 30f, 0f);
            Assert.Equal(0.625f, health.HealthPercent, 4);
            Hit("OnCollisionStay", 30f, 0f);
            Assert.Equal(0.613f, health.HealthPercent, 4);

            // With no damaging materials, a contact logs exactly one message.
            Set(health, "damagingMaterials", new PhysicMaterial[0]);
            Assert.Equal("Car does not have any materials that will cause damage!", Assert.Single(Logged(() => Hit("OnCollisionStay", 30f, 0f))).message);
        }
    }
}
