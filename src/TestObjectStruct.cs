/*
 * Serializable question record holding answer texts, a useImages flag and answer sprites.
 */
using UnityEngine;

[System.Serializable]
public struct TestObjectStruct
{
    public string question;
    public bool useImages;
    public string[] answers;
    public Sprite[] answerImages;
}
