using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject to serialize the exam questions.
/// </summary>
[CreateAssetMenu(fileName = "ExamObject", menuName = "Exam")]
public class ExamSO : ScriptableObject
{
    /// <summary>
    /// Asset holding the exam name and its list of questions.
    /// </summary>
    public string examName;
    public List<ExamStruct> questions;
}
