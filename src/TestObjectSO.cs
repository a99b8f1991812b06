/*
 * Asset holding the list of quiz entries that TestUI turns into items.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestObjectSO : ScriptableObject
{
    public List<TestObjectStruct> answers;
}
