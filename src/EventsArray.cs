/*
 * Fires the event lists of the listed Events components directly, bypassing their actionDelay,
 * either now or after a delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventsArray : MonoBehaviour
{
	public List<Events> eventsArray;

	public void OnAction()
	{
		foreach (var ev in eventsArray)
		{
			ev.OnAction();
		}
	}

	public void DelayedAction(float delay)
	{
		Invoke("OnAction", delay);
	}
}
