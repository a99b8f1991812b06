/*
 * Lists dialogue choices as a pool of ActionButton instances that grows as needed and is reused on
 * later openings. OpenPanel fills the first buttons in order, creating more from the template
 * under the parent object. ClosePanel hides the panel and every pooled button. ChangeActivity
 * toggles visibility only while a non-empty list has opened the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogueActionPanel : MonoBehaviour
{
    [SerializeField]
    GameObject _actionButtonTemplate;

    [SerializeField]
    GameObject _panelParentObject;

    bool _active = false;

    public void ChangeActivity(bool state)
    {
        if (_active)
        {
            gameObject.SetActive(state);
        }
    }

    public void ClosePanel()
    {
        _active = false;
        gameObject.SetActive(false);

        for (int i = 0; i < _actionButtons.Count; i++)
        {
            _actionButtons[i].gameObject.SetActive(false);
        }
    }

    List<ActionButton> _actionButtons = new List<ActionButton>();
    public void OpenPanel(List<ActionCommand> dialogueActions)
    {
        if (dialogueActions.Count > 0)
        {
            _active = true;

            // Buttons past the new list's count are left as they were, so ClosePanel has to run
            // between openings to hide them; for example, 3 choices followed by 2 leaves the third
            // visible.
            for (int i = 0; i < dialogueActions.Count; i++)
            {
                if (i < _actionButtons.Count)
                {
                    _actionButtons[i].SetButton(dialogueActions[i]);
                   
                }
                else
                {
                    GameObject actionButtonGO = Instantiate(_actionButtonTemplate);
                    actionButtonGO.transform.SetParent(_panelParentObject.transform, false);
                    ActionButton actionButton = actionButtonGO.GetComponent<ActionButton>();
                    actionButton.SetButton(dialogueActions[i]);
                    _actionButtons.Add(actionButton);
                }
            }
        }
    }
}
