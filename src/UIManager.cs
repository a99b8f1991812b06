/*
 * Scene singleton holding a serialized reference to a DialogueActionPanel; a second instance
 * destroys its own GameObject.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private static UIManager instance;

    public static UIManager Instance { get => instance; }

    [SerializeField] private DialogueActionPanel dialogueActionPanel;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }
}
