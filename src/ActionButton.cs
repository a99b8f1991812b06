/*
 * Shows one dialogue choice as a button label and, when clicked, passes its stored command to the
 * handler assigned to the shared static event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionButton : MonoBehaviour
{
    [SerializeField]
    Text titleText;

    Button actionButton;

    ActionCommand currentActionCommand;

    // When action command is set, parente class of this button will do action
    public static UnityEngine.Events.UnityAction<ActionCommand> executeActionEvent;

    public void Start()
    {
        actionButton = GetComponent<Button>();
        // The lambda reads currentActionCommand at click time, so a reused button sends whatever
        // SetButton stored last.
        actionButton.onClick.AddListener(()=> executeActionEvent(currentActionCommand));
    }

    public void SetButton(ActionCommand action)
    {
        currentActionCommand = action;
        titleText.text = currentActionCommand.ActionCommandSO.Line;
        gameObject.SetActive(true);
    }
}
