using UnityEngine;

/// <summary>
/// An interactable that always shows its highlight whenever highlights are updated.
/// </summary>
public class ClickableObject : InteractableObject
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void UpdateHighlights()
    {
        ShowHighlight();
    }
}
