/*
 * A hand item whose task completes when its button is clicked (flat, through a mouse raycast) or
 * on DoTaskVR; either way the item deactivates and radioTaskDoneEvent is raised.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR;
using Obdeto;

public class RadioTask : HandItem
{
    [SerializeField] private GameObject _button;
    private Material _buttonMaterial;

    public static UnityAction radioTaskDoneEvent;
    

    // Start is called before the first frame update
    void Start()
    {
        _buttonMaterial = _button.GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // The highlight shows only outside VR; _isInVR comes from HandItem's physics step.
        _buttonMaterial.SetInt("_Highlighted", _isInVR ? 0 : 1);
    }
    
    public override void DoTaskFlat()
    {
        if (!_isActive) return;
        
        Ray ray = Camera.main.ScreenPointToRay(_playerMovement.MousePos);
        // The ray reaches 10 units and hits any layer, so an object in front of the button blocks
        // it.
        if (Physics.Raycast(ray, out var hit, 10f))
        {
            if (hit.transform.gameObject == _button)
            {
                UISoundManager.instance.PlayButtonClickSound();
                
                // Cleared before the event, so listeners see the item already inactive, and
                // HandItem parks it on the next physics step.
                _isActive = false;
                radioTaskDoneEvent?.Invoke();
            }
        }
    }

    public override void DoTaskVR()
    {
        if(!_isActive) return;
        
        UISoundManager.instance.PlayButtonClickSound();
        
        // Unlike the flat path, listeners here run while _isActive is still true.
        radioTaskDoneEvent?.Invoke();
        _isActive = false;
    }
}
