/*
 * Empty ScriptableObject base shared by the dialogue and action-command assets.
 */
using UnityEngine;

public class ExpandableScriptableObject : ScriptableObject
{
    
}
