/*
 * Ends the charging step by showing the fuse object and hiding the decal.
 */
using UnityEngine;

public class Charging : MonoBehaviour
{
    [SerializeField]
    GameObject fuse;

    [SerializeField]
    GameObject decal;

    public void EndCharging()
    {
        fuse.SetActive(true);
        decal.SetActive(false);
    }
}
