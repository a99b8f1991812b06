/*
 * Drives an outline mesh: its renderers stay off until ShowSelection or ShowHighlight sets the
 * outline color and size on this object's material and enables them, and HideMaterial turns them
 * off again.
 */
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
    private GameObject _parentObject;
    private MeshRenderer _meshRenderer;
    private SkinnedMeshRenderer _skinnedMeshRenderer;
    private Material _material;

    private Color _selectedColor = new Color32(255, 182, 40, 255);
    private Color _hoveredColor = new Color32(255, 128, 43, 255);

    public GameObject ParentObject
    {
        get => _parentObject;
        set => _parentObject = value;
    }

    private void Awake()
    {
        _meshRenderer = GetComponent<MeshRenderer>();
        _skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        // Renderer.material gives this object its own material instance, so outline changes do not
        // touch other objects that share the asset.
        _material = GetComponent<Renderer>().material;
        // Starts hidden until asked to show.
        HideMaterial();
        
        // The object must have a parent, and ParentObject starts as that parent.
        _parentObject = gameObject.transform.parent.gameObject;
    }
    
    /// <summary>
    /// Make the object orange and visible
    /// </summary>
    public void ShowSelection()
    {
        _material.SetColor("_outlineColor", _selectedColor);
        _material.SetFloat("_outlineSize", 1.05f);

        if (_meshRenderer)
        {
            _meshRenderer.enabled = true;
        }

        if (_skinnedMeshRenderer)
        {
            _skinnedMeshRenderer.enabled = true;
        }
    }

    public void ShowHighlight()
    {
        _material.SetColor("_outlineColor", _selectedColor);
        // Same color as selection but a larger outline, 1.1 against 1.05.
        _material.SetFloat("_outlineSize", 1.1f);

        if (_meshRenderer)
        {
            _meshRenderer.enabled = true;
        }

        if (_skinnedMeshRenderer)
        {
            _skinnedMeshRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Hide the object by making it invisible
    /// </summary>
    public void HideMaterial()
    {
        // The outline settings are left as they are; only visibility changes.
        if (_meshRenderer)
        {
            _meshRenderer.enabled = false;
        }

        if (_skinnedMeshRenderer)
        {
            _skinnedMeshRenderer.enabled = false;
        }
    }
}
