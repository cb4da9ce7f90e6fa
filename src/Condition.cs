/*
 * Evaluates a list of requirements on scene objects, then fires onAction when their combined
 * result is true and onElseAction otherwise. Awake resolves each requirement's target once, before
 * any check reads it. Check, IsTrue and the sibling helpers all go through CheckIt, so every query
 * fires events. A Condition-type requirement that asks another component also triggers that
 * component's actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Script předchází problémůmm s Eventem, který je jinak prázný
/// a volá se i v případě, kdy se má volat onElseAction
/// </summary>

public class Condition : ConditionBase
{
    /// <summary>
    /// When set, CheckIt returns false on an inactive or disabled component without evaluating
    /// anything or firing either event.
    /// </summary>
    public bool onlyWhenEnabled;
    [Space(5)]
    public List<Requirement> requirements;

    [Serializable]
    public class Requirement
    {
        /// <summary>
        /// Boolean tests treat anything but True as negation, so Greater or Less act like False
        /// there; only int, sprite index and transform tests honour Greater and Less.
        /// </summary>
        public enum Condition
        {
            True,
            False,
            Greater,
            Less
        }

        /// <summary>
        /// The first requirement's operator only matters when deciding whether the whole list is
        /// all-And.
        /// </summary>
        public enum Operator
        {
            And,
            Or
        }

        /// <summary>
        /// Unity stores enum fields by integer value, so saved scenes refer to these numbers, not
        /// to their order.
        /// </summary>
        public enum Type : int
        {
            ObjectActive = 0,
            ScriptEnabled = 1,
            ValueBool = 5,
            ValueInt = 6,
            ValueFloat = 7,
            ValueString = 8,
            ValueVector2 = 9,
            ValueRect = 4,
            Condition = 10,
            Position = 11,
            Rotation = 12,
            Scale = 13,
            PositionRange = 21,
            Touchable = 31,
            AnimationPlaying = 101,
            InventoryContains = 120,
            InventoryIsFull = 121,
            InventoryActive = 122,
            SpriteIndex = 140
        }

        /// <summary>
        /// May be left empty; Initialize then points it at the owner's RectTransform.
        /// </summary>
        public Component target;
        public bool targetFromValue;
        public Operator @operator;
        public Type type;
        public Condition condition;
        [Space(5)]
        public RectTransform rectValue;
        /// <summary>
        /// For PositionRange without rectValue, x is the minimum and y the maximum, shared by both
        /// axes; for transform tests it is the compared x/y pair.
        /// </summary>
        public Vector2 value;
        public int intValue;
        public float floatValue;
        /// <summary>
        /// Axis switches for PositionRange and transform tests; an unchecked axis always passes.
        /// </summary>
        public bool checkX;
        public bool checkY;

        public ValueStruct Value;

        public Requirement()
        {
            
        }

        /// <summary>
        /// Copies every field; target and rectValue refer to the same components as the source.
        /// </summary>
        public Requirement(Requirement requirement)
        {
            target = requirement.target;
            targetFromValue = requirement.targetFromValue;
            @operator = requirement.@operator;
            type = requirement.type;
            condition = requirement.condition;
            rectValue = requirement.rectValue;
            value = requirement.value;
            intValue = requirement.intValue;
            floatValue = requirement.floatValue;
            checkX = requirement.checkX;
            checkY = requirement.checkY;
            Value = requirement.Value;
        }

        /// <summary>
        /// Must run before Check, which dereferences target; Awake calls it for each listed
        /// requirement.
        /// </summary>
        public void Initialize(RectTransform self)
        {
            if (!target)
                target = self;

            // Runs after the default, so with no target set the owner's own Value component
            // supplies the Rect.
            if (targetFromValue)
                target = target.GetComponent<Value>().Rect;
        }

        /// <summary>
        /// Any path that breaks out of a case returns false.
        /// </summary>
        public bool Check()
        {
            var move = type == Type.Position || type == Type.Rotation || type == Type.Scale;
            if (!move)
            {
            switch (type)
            {
                case Type.ObjectActive:
                    // activeSelf ignores parents, so a child of an inactive parent still counts as
                    // active.
                    bool isActive = target.gameObject.activeSelf;
                    return condition == Condition.True ? isActive : !isActive;
                case Type.ScriptEnabled:
                    // The script must exist and, when it is a Behaviour, be enabled.
                    bool isEnabled = target && (!(target is Behaviour) || ((Behaviour)target).enabled);
                    return condition == Condition.True ? isEnabled : !isEnabled;
                case Type.ValueRect:
                    var rect = target.GetComponent<Value>().Rect;
                    return condition == Condition.True ? rect == rectValue : rect != rectValue;
                case Type.ValueBool:
                    var @bool = target.GetComponent<Value>().Bool;
                    return condition == Condition.True ? @bool : !@bool;
                case Type.ValueInt:
                    // Example: Int 5 against intValue 3 is true for Greater and False, false for
                    // True and Less.
                    var intValue = target.GetComponent<Value>().Int;
                    if (condition == Condition.True)
                        return intValue == this.intValue;
                    if (condition == Condition.False)
                        return intValue != this.intValue;
                    if (condition == Condition.Greater)
                        return intValue > this.intValue;
                    if (condition == Condition.Less)
                        return intValue < this.intValue;
                    break;
                case Type.ValueFloat:
                    break;
                case Type.ValueString:
                    break;
                case Type.ValueVector2:
                    break;
                case Type.Condition:
                    // IsTrue on a Condition runs its whole CheckIt, so that component's events
                    // fire as a side effect.
                    var conditionResult = target.GetComponent<ConditionBase>().IsTrue();
                    return this.condition == Condition.True ? conditionResult : !conditionResult;
                case Type.PositionRange:
                    var rtTarget = target.GetComponent<RectTransform>();
                    Vector4 posValue;
                    Vector2 posTarget;
                    // With rectValue set, the range is rectValue's rect, and the target's position
                    // is taken relative to rectValue's.
                    if (rectValue)
                    {
                        var bounds = rectValue.rect;
                        // Packed as (minX, minY, maxX, maxY) in rectValue's local space; a 100 by
                        // 100 rect with a centred pivot gives (-50, -50, 50, 50).
                        posValue = new Vector4(bounds.x, bounds.y, bounds.xMax, bounds.yMax);
                        // Example: target at (130, 20) and rectValue at (100, 0) give (30, 20),
                        // inside those bounds.
                        posTarget = rtTarget.anchoredPosition - rectValue.anchoredPosition;
                    }
                    else
                    {
                        // An unchecked axis is zeroed in bounds and position, so it passes.
                        // Example: value (-10, 10), checkX only, target x 5 gives bounds (-10, 0,
                        // 10, 0) and position (5, 0), in range.
                        posValue = new Vector4(checkX ? value.x : 0, checkY ? value.x : 0, checkX ? value.y : 0, checkY ? value.y : 0);
                        posTarget = new Vector2(checkX ? rtTarget.anchoredPosition.x : 0, checkY ? rtTarget.anchoredPosition.y : 0);
                    }
                    var inBounds = posTarget.x >= posValue.x && posTarget.y >= posValue.y && posTarget.x <= posValue.z && posTarget.y <= posValue.w;
                    // Greater and Less fall through to false for a range.
                    if (condition == Condition.True)
                        return inBounds;
                    if (condition == Condition.False)
                        return !inBounds;
                    
                    break;
                
                case Type.Touchable:
                    var touchable = target.GetComponent<Touchable>().touchable;
                    return condition == Condition.True ? touchable : !touchable;
                
                case Type.AnimationPlaying:
                    // Requires a DOTweenAnimation on the target; a null tween counts as not
                    // playing.
                    Tween anim = target.GetComponent<DOTweenAnimation>().tween;
                    bool animationPlaying = anim != null && anim.IsPlaying();
                    if (!animationPlaying)
                    {
                        // The Entity's own tweens are consulted only when the DOTween animation is
                        // idle.
                        Entity entity = target.GetComponent<Entity>();
                        if (entity)
                            animationPlaying = entity.isCustomTweensPlaying();
                    }
                    return condition == Condition.True ? animationPlaying : !animationPlaying;
                
                case Type.InventoryContains:
                    bool inventoryContains = GameManager.Inst.Inventory.ContainsItem(target.GetComponent<InventoryItem>());
                    return condition == Condition.True ? inventoryContains : !inventoryContains;

                case Type.InventoryIsFull:
                    // Ignores target; reads the shared inventory's full flag.
                    bool inventoryIsFull = GameManager.Inst.Inventory.IsFull;
                    return condition == Condition.True ? inventoryIsFull : !inventoryIsFull;

                case Type.InventoryActive:
                    bool inventoryIsActive = GameManager.Inst.Inventory.IsActiveItemEquals(target.GetComponent<InventoryItem>());
                    return condition == Condition.True ? inventoryIsActive : !inventoryIsActive;

                case Type.SpriteIndex:
                    var spriteValue = target.GetComponent<ChangeSprite>();
                    if (condition == Condition.True)
                        return spriteValue.SpriteIndex == this.intValue;
                    if (condition == Condition.False)
                        return spriteValue.SpriteIndex != this.intValue;
                    if (condition == Condition.Greater)
                        return spriteValue.SpriteIndex > this.intValue;
                    if (condition == Condition.Less)
                        return spriteValue.SpriteIndex < this.intValue;
                    break;
            }
            }
            else
            {
                Vector2 v1 = Vector2.zero;
                switch (type)
                {
                    case Type.Position:
                        // Casts target, so these types need target to be a RectTransform.
                        v1 = ((RectTransform)target).anchoredPosition;
                        // The copy stays in the field, so after rectValue is cleared the last
                        // copied value remains the reference.
                        if (rectValue)
                            value = rectValue.anchoredPosition;
                        break;
                    case Type.Rotation:
                        // Reads the z component of the world rotation quaternion, not an angle: a
                        // 90 degree turn about z gives about 0.707. v1.y stays 0, so checkY
                        // compares 0 against value.y.
                        v1.x = ((RectTransform)target).rotation.z;
                        if (rectValue)
                            value.x = rectValue.rotation.z;
                        break;
                    case Type.Scale:
                        v1 = ((RectTransform)target).localScale;
                        if (rectValue)
                            value = rectValue.localScale;
                        break;
                }

                // Every checked axis must satisfy the condition, so with no axis checked the
                // result is true. Example: v1 (5, 2), value (3, 4), Greater with checkX only is
                // true; adding checkY makes it false.
                switch (condition)
                {
                    case Condition.Greater:
                        if (!checkX || v1.x > value.x)
                            if (!checkY || v1.y > value.y) return true;
                        break;
                    case Condition.Less:
                        if (!checkX || v1.x < value.x)
                            if (!checkY || v1.y < value.y) return true;
                        break;
                    case Condition.True:
                        // Floats are compared exactly, with no tolerance.
                        if (!checkX || v1.x == value.x)
                            if (!checkY || v1.y == value.y) return true;
                        break;
                    case Condition.False:
                        // Needs every checked axis to differ: (3, 4) against (3, 5) with both axes
                        // checked is false, since x matches.
                        if (!checkX || v1.x != value.x)
                            if (!checkY || v1.y != value.y) return true;
                        break;
                }
            }
            
            return false;
        }
    }

    [Space(5)]
    public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();
    [Space(5)]
    public EventTrigger.TriggerEvent onElseAction = new EventTrigger.TriggerEvent();

    /// <summary>
    /// Targets are resolved once here, for the requirements listed at this point.
    /// </summary>
    public void Awake()
    {
        var thisTransform = GetComponent<RectTransform>();
        foreach (Requirement requirement in requirements)
            requirement.Initialize(thisTransform);
    }

    /// <summary>
    /// Spustí všechny komponenty Condition na daném GameObjectu
    /// </summary>
    public void CheckAll()
    {
        // GetComponents includes this component, and each found Condition fires its own events.
        Condition[] conditions = gameObject.GetComponents<Condition>();

        foreach (Condition condition in conditions)
            condition.Check();
    }

    public void CheckAllUntilTrue()
    {
        // Stops at the first Condition, in component order, whose CheckIt returns true; earlier
        // ones have already run with their events.
        Condition[] conditions = gameObject.GetComponents<Condition>();

        foreach (Condition condition in conditions)
        {
            if (condition.CheckIt())
                break;
        }
    }

    public override void Check()
    {
        CheckIt();
    }

    public override bool IsTrue()
    {
        return CheckIt();
    }

    public override bool CheckIt()
    {
        //If I am not active, and I am set so, we won't check
        if (onlyWhenEnabled && !isActiveAndEnabled)
            return false;

        bool newConditionState = false;

        //Check if all are && conditions
        if (requirements.All(requirement => requirement.@operator == Requirement.Operator.And))
        {
            // All stops at the first failing requirement and yields true for an empty list, so a
            // Condition without requirements fires onAction.
            newConditionState = requirements.All(requirement => requirement.Check());
        }
        else
        {   //Otherwise, order matters

            // Operators have no precedence: A Or B And C evaluates as (A || B) && C. A false state
            // skips the Check of later And terms, a true one that of Or terms.
            for (int i = 0, requirementsCount = requirements.Count; i < requirementsCount; i++)
            {
                var requirement = requirements[i];

                if (i > 0)
                {
                    if (requirement.@operator == Requirement.Operator.And)
                        newConditionState = newConditionState && requirement.Check();
                    else
                        newConditionState = newConditionState || requirement.Check();
                }
                else
                {
                    // The first requirement seeds the state.
                    newConditionState = requirement.Check();
                }
            }
        }

        //Call events
        if (newConditionState)
            OnAction();
        else
            OnElseAction();

        return newConditionState;
    }

    private void OnAction()
    {
        // Only listeners saved in the inspector are counted, so an event with just runtime
        // AddListener subscribers is not invoked.
        if (onAction.GetPersistentEventCount() > 0)
            onAction.Invoke(null);
    }

    private void OnElseAction()
    {
        if (onElseAction.GetPersistentEventCount() > 0)
            onElseAction.Invoke(null);
    }
}
