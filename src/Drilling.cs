/*
 * Switches the scene to its drilled state: the bare drift end, the decal and the dry road are
 * hidden, and the drilled end and wet road are shown.
 */
using UnityEngine;

public class Drilling : MonoBehaviour
{
    [SerializeField]
    GameObject driftEndBare;

    [SerializeField]
    GameObject dritfEndDrilled;

    [SerializeField]
    GameObject decal;

    [SerializeField]
    GameObject road;

    [SerializeField]
    GameObject wetRoad;


    public void EndDrilling()
    {
        driftEndBare.SetActive(false);
        dritfEndDrilled.SetActive(true);
        decal.SetActive(false);

        road.SetActive(false);
        wetRoad.SetActive(true);
    }
}
