/*
 * Fires an event when one chosen object enters this object's 2D collider or trigger. Both physics
 * callbacks pass the other object to OnCollision, which ignores anything but the target and can
 * switch the collider off after the first match.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColliderListener : MonoBehaviour {

    public GameObject target;
    public bool disableAfterCollision = true;

    public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

    public void OnCollision(GameObject collisionTarget) {

        // The collider is disabled only once the target has touched it.
        if (disableAfterCollision && target == collisionTarget) {
            GetComponent<Collider2D>().enabled = false;
        }   
			
		if (target == collisionTarget) {

			onAction.Invoke (new BaseEventData (EventSystem.current));
		}
    }

    public void OnCollisionEnter2D(Collision2D collision) {
        OnCollision(collision.gameObject);
    }

    public void OnTriggerEnter2D(Collider2D collision) {
        OnCollision(collision.gameObject);
    }
}
