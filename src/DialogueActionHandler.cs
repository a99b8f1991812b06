using UnityEngine;

/// <summary>
/// Holds no behaviour, so adding it changes nothing.
/// </summary>
public class DialogueActionHandler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
