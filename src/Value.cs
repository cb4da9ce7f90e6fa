using UnityEngine;

/// <summary>
/// Holds values for Condition, Element, PasswordListener and RigidbodyActions to read.
/// </summary>
public class Value : MonoBehaviour
{
    public RectTransform Rect;
    public bool Bool;
    public int Int;
    public Vector2 Vector2;
    public string String;
}

/// <summary>
/// The type of Condition.Requirement.Value; nothing reads its members.
/// </summary>
[System.Serializable]
public struct ValueStruct
{
}
