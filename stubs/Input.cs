// Stand-in for Unity input: the Input System (UnityEngine.InputSystem), the legacy Input class,
// XR (UnityEngine.XR) and the XR Interaction Toolkit's ActionBasedController. What the player's
// devices would send is given by the host (Host.Perform, Host.PressButton, Host.SetHeadset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Legacy buttons: a press or release given to the host shows during the next frame only.</summary>
    public class Input
    {
        internal static readonly HashSet<string> _pressNext = new HashSet<string>(), _releaseNext = new HashSet<string>();
        static readonly HashSet<string> _down = new HashSet<string>(), _up = new HashSet<string>();

        public static bool GetButtonDown(string buttonName) => _down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => _up.Contains(buttonName);

        static Input()
        {
            Host.OnFrameStart += () =>
            {
                _down.UnionWith(_pressNext); _up.UnionWith(_releaseNext);
                _pressNext.Clear(); _releaseNext.Clear();
            };
            Host.OnFrameEnd += () => { _down.Clear(); _up.Clear(); };
            Host.OnReset += () => { _pressNext.Clear(); _releaseNext.Clear(); _down.Clear(); _up.Clear(); };
        }
    }

    public interface ISubsystem { }

    public static class SubsystemManager
    {
        internal static readonly List<ISubsystem> _instances = new List<ISubsystem>();
        static SubsystemManager() => Host.OnReset += _instances.Clear;

        public static void GetInstances<T>(List<T> subsystems) where T : ISubsystem
        {
            subsystems.Clear();
            foreach (ISubsystem s in _instances)
                if (s is T t) subsystems.Add(t);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    [Serializable]
    public class InputAction
    {
        public InputAction(string name = null) { this.name = name; }
        public string name { get; }

        public event Action<CallbackContext> performed;
        internal void RaisePerformed(CallbackContext context) => performed?.Invoke(context);

        public struct CallbackContext
        {
            internal InputActionPhase _phase;
            internal object _value;

            public InputActionPhase phase => _phase;
            public bool started => _phase == InputActionPhase.Started;
            public bool performed => _phase == InputActionPhase.Performed;
            public bool canceled => _phase == InputActionPhase.Canceled;

            /// <summary>The control's value; default when it has none; a value of another type throws, as in Unity.</summary>
            public TValue ReadValue<TValue>() where TValue : struct
            {
                if (_value == null) return default;
                if (_value is TValue v) return v;
                throw new InvalidOperationException($"Cannot read value of type '{typeof(TValue).Name}' from a control of value type '{_value.GetType().Name}'");
            }
        }
    }

    [Serializable]
    public struct InputActionProperty
    {
        [SerializeField] private InputAction m_Action;
        public InputActionProperty(InputAction action) { m_Action = action; }
        public InputAction action => m_Action;
    }
}

namespace UnityEngine.XR
{
    public enum XRNode { LeftEye, RightEye, CenterEye, Head, LeftHand, RightHand, GameController, TrackingReference, HardwareTracker }

    public static class XRSettings
    {
        public static bool enabled { get; internal set; }
        static XRSettings() => Host.OnReset += () => enabled = false;
    }

    /// <summary>The display of enabled XR; it is running while the host says a headset is present.</summary>
    public class XRDisplaySubsystem : ISubsystem
    {
        public bool running { get; internal set; }
    }

    /// <summary>The device at an XR node; its haptic impulses are recorded for the host.</summary>
    public struct InputDevice
    {
        internal XRNode _node;
        internal static readonly Dictionary<XRNode, List<(uint channel, float amplitude, float duration)>> _impulses =
            new Dictionary<XRNode, List<(uint, float, float)>>();
        static InputDevice() => Host.OnReset += _impulses.Clear;

        public bool SendHapticImpulse(uint channel, float amplitude, float duration = 1f)
        {
            if (!_impulses.TryGetValue(_node, out var list)) _impulses[_node] = list = new List<(uint, float, float)>();
            list.Add((channel, amplitude, duration));
            return true;
        }
    }

    public static class InputDevices
    {
        public static InputDevice GetDeviceAtXRNode(XRNode node) => new InputDevice { _node = node };
    }
}

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class ActionBasedController : MonoBehaviour { }
}
