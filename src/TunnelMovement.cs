/*
 * Builds a looping tunnel: Awake adds ten clones of a piece spaced 5 units apart along x, and each
 * physics step shifts every piece 0.05 to the left, sending any that reach x = -10 back to the far
 * end.
 */
using System.Collections.Generic;
using UnityEngine;

public class TunnelMovement : MonoBehaviour
{
    [SerializeField] private GameObject tunnelPiece;
    private List<GameObject> tunnelPieces = new List<GameObject>();

    private void Awake()
    {
        tunnelPieces.Add(tunnelPiece);
        for (int i = 0; i < 10; i++)
        {
            GameObject newPiece = Instantiate(tunnelPiece);
            tunnelPieces.Add(newPiece);
            newPiece.transform.parent = transform;
            newPiece.transform.position = Vector3.right * (i + 1) * 5;
        }
    }

    private void FixedUpdate()
    {
        foreach (var piece in tunnelPieces)
        {
            piece.transform.position -= Vector3.right * 0.05f;
            
            //go back to start position
            if (piece.transform.position.x <= -10)
            {
                // With 11 pieces the far end is 11 * 5 - 10 = 45; y and z are reset to 0.
                piece.transform.position = Vector3.right * (tunnelPieces.Count * 5 - 10);
            }
        }
    }
}
