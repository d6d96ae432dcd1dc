/*
 * Abstract ScriptableObject base that requires every subclass to implement Reset.
 */
using UnityEngine;

public abstract class ResettableScriptableObject : ScriptableObject 
{  
    public abstract void Reset();
}
