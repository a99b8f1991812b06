using System.Collections.Generic;
using UnityEngine;

public class Scaling : MonoBehaviour
{
    [SerializeField]
    List<ScalingRock> rocks;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns every listed rock to its start position. Rocks that are not in the list are not
    /// touched.
    /// </summary>
    public void ResetPositions()
    {
        for (int i = 0; i < rocks.Count; i++)
        {
            rocks[i].Reset();
        }
    }
}
