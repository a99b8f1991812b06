using System.Collections.Generic;
using UnityEngine;
using Obdeto;

/// <summary>
/// Shows one teleport point by list index and plays the highlight sound; null entries are skipped,
/// but an index outside the list throws.
/// </summary>
public class TeleportManager : MonoBehaviour
{
    [SerializeField]
    List<GameObject> teleportList;

    public void ActivateTeleport(int index)
    {
        GameObject go = teleportList[index];

        if(go != null)
        {
            go.SetActive(true);
            UISoundManager.instance.PlayObjectHighlightSound();
        }
    }
}
