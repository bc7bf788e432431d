// Stand-in for the InControl input library: one device, the project's own KeyboardProfile, read
// through the engine's keyboard. Compiled into the Game assembly beside the project's InControl files.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum InputControlType { LeftStickX, LeftStickY, Action1, Action2, Menu }

    public class InputControlMapping
    {
        public string Handle;
        public InputControlType Target;
        public InputControlSource Source;
    }

    /// <summary>A key pair as an axis: -1 for the negative key, +1 for the positive one.</summary>
    public class KeyCodeAxis : InputControlSource
    {
        readonly KeyCode negative, positive;
        public KeyCodeAxis(KeyCode negative, KeyCode positive) { this.negative = negative; this.positive = positive; }
        public float GetValue(InputDevice inputDevice) { return (Input.GetKey(positive) ? 1 : 0) - (Input.GetKey(negative) ? 1 : 0); }
        public bool GetState(InputDevice inputDevice) { return GetValue(inputDevice) != 0; }
    }

    /// <summary>Keys as a button: down while any of them is held.</summary>
    public class KeyCodeButton : InputControlSource
    {
        readonly KeyCode[] keys;
        public KeyCodeButton(params KeyCode[] keys) { this.keys = keys; }
        public float GetValue(InputDevice inputDevice) { return GetState(inputDevice) ? 1 : 0; }
        public bool GetState(InputDevice inputDevice) { return keys.Any(Input.GetKey); }
        /// <summary>
        /// InputControl.WasPressed polls only this method, so a control fed only by a KeyCodeAxis
        /// never reports a press in this stub, while InControl's WasPressed follows the control's
        /// own state whatever its source.
        /// </summary>
        internal bool WentDown() { return keys.Any(Input.GetKeyDown); }
    }

    public class UnityInputDeviceProfile
    {
        public string Name { get; protected set; }
        public string Meta { get; protected set; }
        public string[] SupportedPlatforms { get; protected set; }
        public float Sensitivity { get; protected set; } = 1;
        public float LowerDeadZone { get; protected set; }
        public float UpperDeadZone { get; protected set; } = 1;
        public InputControlMapping[] AnalogMappings { get; protected set; } = new InputControlMapping[0];

        protected static InputControlSource KeyCodeAxis(KeyCode negative, KeyCode positive) { return new KeyCodeAxis(negative, positive); }
        protected static InputControlSource KeyCodeButton(params KeyCode[] keys) { return new KeyCodeButton(keys); }
    }

    /// <summary>One control of a device: the sources its profile maps to it.</summary>
    public class InputControl
    {
        readonly InputDevice device;
        readonly List<InputControlSource> sources;
        internal InputControl(InputDevice device, IEnumerable<InputControlSource> sources) { this.device = device; this.sources = sources.ToList(); }

        public float Value
        {
            get
            {
                float v = sources.Select(s => s.GetValue(device)).FirstOrDefault(x => x != 0) * device.Profile.Sensitivity;
                return Math.Abs(v) < device.Profile.LowerDeadZone ? 0 : Mathf.Clamp(v, -device.Profile.UpperDeadZone, device.Profile.UpperDeadZone);
            }
        }
        /// <summary>Went down this frame.</summary>
        public bool WasPressed { get { return sources.OfType<KeyCodeButton>().Any(s => s.WentDown()); } }
    }

    public class TwoAxisInputControl
    {
        readonly InputControl x, y;
        internal TwoAxisInputControl(InputControl x, InputControl y) { this.x = x; this.y = y; }
        public float X { get { return x.Value; } }
        public float Y { get { return y.Value; } }
    }

    public class InputDevice
    {
        internal readonly UnityInputDeviceProfile Profile;
        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        public InputDevice(UnityInputDeviceProfile profile)
        {
            Profile = profile;
            foreach (InputControlType t in Enum.GetValues(typeof(InputControlType)))
                controls[t] = new InputControl(this, profile.AnalogMappings.Where(m => m.Target == t).Select(m => m.Source));
            // Direction reads only the left stick here, whereas in InControl the D-pad feeds
            // Direction as well.
            Direction = new TwoAxisInputControl(controls[InputControlType.LeftStickX], controls[InputControlType.LeftStickY]);
        }

        public string Name { get { return Profile.Name; } }
        public TwoAxisInputControl Direction { get; private set; }
        public InputControl Action1 { get { return controls[InputControlType.Action1]; } }
        public InputControl Action2 { get { return controls[InputControlType.Action2]; } }
        public bool MenuWasPressed { get { return controls[InputControlType.Menu].WasPressed; } }
    }

    public static class InputManager
    {
        static InputDevice keyboard;

        /// <summary>The keyboard, through the project's KeyboardProfile: the only device, always attached.</summary>
        public static InputDevice ActiveDevice { get { return keyboard ?? (keyboard = new InputDevice(new KeyboardProfile())); } }

        /// <summary>
        /// No code can raise these three events except InputManager, and it never does, since its
        /// one keyboard device never attaches, detaches or changes; InControl raises them as
        /// devices come and go.
        /// </summary>
        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;
        public static event Action<InputDevice> OnActiveDeviceChanged;
    }
}
