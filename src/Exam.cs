/*
 * Component that holds the ExamQuestion objects assigned in the inspector and lets them be read or
 * replaced.
 */
using System.Collections.Generic;
using UnityEngine;

public class Exam : MonoBehaviour
{
    [SerializeField] private List<ExamQuestion> examQuestions = new List<ExamQuestion>();

    public List<ExamQuestion> ExamQuestions
    {
        get { return examQuestions; }
        set { examQuestions = value; }
    }
}
