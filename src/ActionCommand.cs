/*
 * Serializable data for one action a button can trigger. TimelineManager.ExecuteAction switches on
 * ActionType and reads only what that type needs: position and rotation for Move and Teleport,
 * plus TeleportPointIndex for Move.
 */
using UnityEngine;

[System.Serializable]
public class ActionCommand
{
    [SerializeField] private ActionCommandType actionType;
    [SerializeField] private Vector3 targetPosition;
    [SerializeField] private Quaternion targetRotation;
    [SerializeField] private int teleportPointIndex;
    [SerializeField] private ActionCommandSO actionCommandSO;

    public ActionCommandType ActionType { get => actionType; set => actionType = value; }
    public Vector3 TargetPosition { get => targetPosition; set => targetPosition = value; }
    public ActionCommandSO ActionCommandSO { get => actionCommandSO; set => actionCommandSO = value; }
    public Quaternion TargetRotation { get => targetRotation; set => targetRotation = value; }
    public int TeleportPointIndex { get => teleportPointIndex; set => teleportPointIndex = value; }
}
