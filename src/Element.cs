/*
 * Base component with shortcuts on a UI element's RectTransform: anchored and world position,
 * activation, sibling order, relative moves, and position setters, some taking strings so
 * inspector events can pass them, plus audio and logging. The casts require the transform to be a
 * RectTransform, otherwise an InvalidCastException is thrown.
 */
using UnityEngine;

public class Element : MonoBehaviour {
    //Hack to make RectTransform visible - since 5.28?
    public RectTransform rect
    {
        get
        {
            return (RectTransform)transform;
        }
    }
    public Vector2 pos
    {
        get
        {
            // Relative to the anchors, not world space; worldPos covers that.
            return ((RectTransform)transform).anchoredPosition;
        }
        set
        {
            ((RectTransform)transform).anchoredPosition = value;
        }
    }


    /**
     * Positioning
     */

    public float posX
    {
        get
        {
            return pos.x;
        }
        set
        {
            // A struct returned by a property cannot be changed in place, so the whole vector is
            // rebuilt and assigned.
            pos = new Vector2(value, pos.y);
        }
    }

    public float posY
    {
        get
        {
            return pos.y;
        }
        set
        {
            pos = new Vector2(pos.x, value);
        }
    }

    public Vector3 worldPos
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    /**
     * Basic element behaviour
     */

    public void ToggleEnable()
    {
        // Flips the object's own active flag, regardless of its parents.
        gameObject.SetActive(!gameObject.activeSelf);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetIndex(int index)
    {
        transform.SetSiblingIndex(index);
    }

    public void SetIndexAsFirst()
    {
        transform.SetAsFirstSibling();
    }

    public void SetIndexAsLast()
    {
        transform.SetAsLastSibling();
    }

    public void MoveDeltaTime(string delta)
    {
        float deltaTime = Time.deltaTime;

        // Expects "x,y" with a dot for decimals, whatever the culture. A string without a comma makes
        // separatorIndex -1 and Substring throws.
        int separatorIndex = delta.IndexOf(',');
        float deltaX = System.Convert.ToSingle(delta.Substring(0, separatorIndex), System.Globalization.CultureInfo.InvariantCulture);
        float deltaY = System.Convert.ToSingle(delta.Substring(separatorIndex + 1), System.Globalization.CultureInfo.InvariantCulture);

        // Scaled so the delta is the step per frame at 30 fps: "2,0" moves 60 units per second,
        // about (1, 0) per frame at 60 fps.
        Vector2 move = new Vector2(deltaX, deltaY) * deltaTime * 30;

        Move(move);
    }

    public void Move(float deltaX, float deltaY)
    {
        Move(new Vector2(deltaX, deltaY));
    }

    public void Move(Vector2 delta)
    {
        // Every Move overload ends here, adding in anchored space.
        rect.anchoredPosition += delta;
    }

    public void SetTransformValues(RectTransform targetRect)
    {
        rect.anchoredPosition = targetRect.anchoredPosition;
        // Copies world rotation but local scale.
        rect.rotation = targetRect.rotation;
        rect.localScale = targetRect.localScale;
    }

    public void SetPosition(string pos)
    {
        // Same "x,y" format as MoveDeltaTime.
        int separatorIndex = pos.IndexOf(',');
        // Example: "3.5,-2" sets (3.5, -2).
        float x = System.Convert.ToSingle(pos.Substring(0, separatorIndex), System.Globalization.CultureInfo.InvariantCulture);
        float y = System.Convert.ToSingle(pos.Substring(separatorIndex + 1), System.Globalization.CultureInfo.InvariantCulture);
        SetPosition(x, y);
    }

    public void SetPosition(RectTransform targetRect)
    {
        SetPosition(targetRect.anchoredPosition);
    }

    public void SetPosition(Value value)
    {
        // Takes the Vector2 held by the Value component.
        SetPosition(value.Vector2);
    }

    public void SetPosition(float x, float y)
    {
        SetPosition(new Vector2(x, y));
    }

    public void SetPosition(Vector2 pos)
    {
        rect.anchoredPosition = pos;
    }

    public void PlayAudio()
    {
        // Needs an AudioSource on this object.
        GetComponent<AudioSource>().Play();
    }

    public void PlayAudioDelayed(float delay)
    {
        GetComponent<AudioSource>().PlayDelayed(delay);
    }

    public void Print(string message)
    {
        // MonoBehaviour.print writes to the Unity console through Debug.Log.
        print(message);
    }
}
