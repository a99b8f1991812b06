/*
 * Serializable exam question data: question and answer texts in two languages, plus optional
 * images.
 */
using UnityEngine;

[System.Serializable]
public struct ExamStruct
{
    public string questionFi;
    public string questionEn;
    
    public string[] answersFi;
    public string[] answersEn;
    
    public bool useImages;
    public Sprite[] images;
}
