using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.XR.Interaction.Toolkit;

/// <summary>
/// The hand controller VRController reads: the toolkit's controller with the extra actions the
/// game binds (menu, grip, in-game menu).
/// </summary>
public class DriftingController : ActionBasedController
{
    /// <summary>
    /// Serialized so the bindings come from the inspector. The properties below only read and write
    /// these fields; nothing here enables or reads the actions.
    /// </summary>
    [SerializeField] private InputActionProperty positionAction;
    [SerializeField] private InputActionProperty rotationAction;
    [SerializeField] private InputActionProperty triggerAction;
    [SerializeField] private InputActionProperty menuAction;
    [SerializeField] private InputActionProperty gripButtonAction;
    [SerializeField] private InputActionProperty ingameMenuAction;

    public InputActionProperty PositionAction { get => positionAction; set => positionAction = value; }
    public InputActionProperty RotationAction { get => rotationAction; set => rotationAction = value; }
    public InputActionProperty TriggerAction { get => triggerAction; set => triggerAction = value; }
    public InputActionProperty MenuAction { get => menuAction; set => menuAction = value; }
    public InputActionProperty GripButtonAction { get => gripButtonAction; set => gripButtonAction = value; }
    public InputActionProperty IngameMenuAction { get => ingameMenuAction; set => ingameMenuAction = value; }
}
