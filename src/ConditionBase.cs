/*
 * Common base through which checkers, listeners and requirements query any condition component.
 */
using UnityEngine;

public abstract class ConditionBase : MonoBehaviour
{
    public abstract void Check();
    public abstract bool IsTrue();
    public abstract bool CheckIt();
}
