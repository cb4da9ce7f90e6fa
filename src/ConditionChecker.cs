/*
 * True only when every listed condition's IsTrue holds; Check fires onAction in that case and does
 * nothing otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;


public class ConditionChecker : ConditionBase
{
    public List<ConditionBase> conditions;
    
    [Space(5)]
    public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

    public override void Check()
    {
        if (CheckIt())
            OnAction();
    }

    public override bool IsTrue()
    {
        return CheckIt();
    }

    public override bool CheckIt()
    {
        // Stops at the first false member and yields true for an empty list; members' IsTrue may
        // fire their own events.
        return conditions.All(condition => condition.IsTrue());
    }

    [ContextMenu("OnAction")]
    public void OnAction()
    {
        onAction.Invoke(null);
    }
}
