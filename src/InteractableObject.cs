/*
 * Makes an object clickable: each frame it shows its highlight while pointed at, or always when
 * _showHighlightDefault is set, and hides it otherwise. Interact fires the inspector-assigned
 * events, and PlayerController calls it when the pointed object carries this component and it is
 * enabled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class InteractableObject : MonoBehaviour
{
    [SerializeField] private HighlightableObject _highlightObject;

    [SerializeField] private bool _showHighlightDefault;

    public UnityEvent InteractionEvents;
    
    private void Start()
    {
        // With no assigned highlight, the first HighlightableObject on this object or its children
        // is used.
        if (_highlightObject == null)
        {
            _highlightObject = GetComponentInChildren<HighlightableObject>();
        }

        // This layer is the mask of PlayerController's pointer raycast; on another layer the
        // object is never pointed at.
        if (gameObject.layer != LayerMask.NameToLayer("InteractableObjects"))
        {
            Debug.LogError("This gameObject is not in the InteractableObjects layer and will not work properly!", gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateHighlights();
    }

    /// <summary>
    /// Hide highlight when object is disabled
    /// </summary>
    private void OnDisable()
    {
        if (_highlightObject != null)
        {
            HideHighlight();
        }
    }

    protected virtual void UpdateHighlights()
    {
        // Without a highlight there is nothing to show or hide.
        if (_highlightObject == null)
        {
            return;
        }
        
        if (!_showHighlightDefault)
        {
            // Contains scans every slot of the shared pointed-object array for this exact
            // GameObject.
            if (InteractionManager.Instance.PointedObjects.Contains(gameObject))
            {
                ShowHighlight();
            }
            else
            {
                HideHighlight();
            }
        }
        else
        {
            ShowHighlight();
        }
    }

    public virtual void Interact()
    {
        // Listeners come from the inspector; with none, this does nothing.
        InteractionEvents.Invoke();
    }

    public void ShowHighlight()
    {
        _highlightObject.ShowHighlight();
    }

    public void HideHighlight()
    {
        _highlightObject.HideMaterial();
    }
}
