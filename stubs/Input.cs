// Stand-in for Unity input: the Input System (UnityEngine.InputSystem), the legacy Input class,
// XR (UnityEngine.XR) and the XR Interaction Toolkit's ActionBasedController.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        public static bool GetButtonDown(string buttonName) => throw new NotImplementedException();
        public static bool GetButtonUp(string buttonName) => throw new NotImplementedException();
    }

    public interface ISubsystem { }

    public static class SubsystemManager
    {
        public static void GetInstances<T>(List<T> subsystems) where T : ISubsystem => throw new NotImplementedException();
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public event Action<CallbackContext> performed;

        public struct CallbackContext
        {
            public bool started => throw new NotImplementedException();
            public bool canceled => throw new NotImplementedException();
            public TValue ReadValue<TValue>() where TValue : struct => throw new NotImplementedException();
        }
    }

    [Serializable]
    public struct InputActionProperty
    {
        public InputAction action => throw new NotImplementedException();
    }
}

namespace UnityEngine.XR
{
    public enum XRNode { LeftEye, RightEye, CenterEye, Head, LeftHand, RightHand, GameController, TrackingReference, HardwareTracker }

    public static class XRSettings
    {
        public static bool enabled => throw new NotImplementedException();
    }

    public class XRDisplaySubsystem : ISubsystem { }

    public struct InputDevice
    {
        public bool SendHapticImpulse(uint channel, float amplitude, float duration = 1f) => throw new NotImplementedException();
    }

    public static class InputDevices
    {
        public static InputDevice GetDeviceAtXRNode(XRNode node) => throw new NotImplementedException();
    }
}

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class ActionBasedController : MonoBehaviour { }
}
