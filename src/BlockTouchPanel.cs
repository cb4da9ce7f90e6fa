using UnityEngine;

/// <summary>
/// Panel that blocks touches to everything behind the scene it is placed before.
/// </summary>
public class BlockTouchPanel : MonoBehaviour
{
    /// <summary>
    /// Puts this panel just before target, a sibling under the same parent.
    /// </summary>
    public void SetBefore(Transform target)
    {
        int index = target.GetSiblingIndex();
        if (transform.GetSiblingIndex() < index) index--;
        transform.SetSiblingIndex(index);
    }
}
