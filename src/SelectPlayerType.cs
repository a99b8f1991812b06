/*
 * At start, this reads GameManager's VR flag and activates either the VR player or the flat-screen
 * player, deactivating the other. It then re-parents the optional sounds object under whichever
 * player is active.
 */
using UnityEngine;

public class SelectPlayerType : MonoBehaviour
{
    [SerializeField] private GameObject _playerFlat;
    [SerializeField] private GameObject _playerVR;
    [SerializeField] private GameObject _playerSounds;

    private void Start()
    {
        if (GameManager.Instance.IsInVR)
        {
            _playerFlat.SetActive(false);
            _playerVR.SetActive(true);
            // If no sounds object is assigned, only the two players are toggled.
            if (_playerSounds != null)
            {
                _playerSounds.transform.SetParent(_playerVR.transform);
            }
        }
        else
        {
            _playerFlat.SetActive(true);
            _playerVR.SetActive(false);
            if (_playerSounds != null)
            {
                _playerSounds.transform.SetParent(_playerFlat.transform);
            }
        }
    }
}
