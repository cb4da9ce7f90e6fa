/*
 * Runs an inspector-assigned event list, optionally after actionDelay seconds, and lets one Events
 * component trigger all its sibling Events components or the one whose id matches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Events : MonoBehaviour
{
	public string id;

	[Space(5f)]
	public EventTrigger.TriggerEvent events = new EventTrigger.TriggerEvent();
	public float actionDelay = 0;

	/// <summary>
	/// Sibling Events components, fetched on first use and then cached, so components added later
	/// are not included.
	/// </summary>
	private Events[] eventsArray;

	public void ActionAll()
	{
		if (eventsArray == null)
		{
			eventsArray = GetComponents<Events>();
		}
		foreach (var ev in eventsArray)
		{
			ev.Action();
		}
	}

	public void ActionById(string id)
	{
		if (eventsArray == null)
		{
			eventsArray = GetComponents<Events>();
		}
		// With several components only the first one with a matching id runs; a lone component
		// checks its own id.
		if (eventsArray.Length > 1)
		{
			foreach (var ev in eventsArray)
			{
				if (ev.id == id)
				{
					ev.Action();
					break;
				}
			}
		}
		else
		{
			if (this.id == id)
			{
				Action();
			}
		}
	}

	[ContextMenu("Action")]
	public void Action()
	{
		if (actionDelay > 0)
		{
			Invoke("OnAction", actionDelay);
		}
		else
		{
			OnAction();
		}
	}

	[ContextMenu("OnAction")]
	public void OnAction()
	{
		events.Invoke(null);
	}

	/// <summary>
	/// Ignores actionDelay and uses the given delay instead.
	/// </summary>
	public void DelayedAction(float delay)
	{
		Invoke("OnAction", delay);
	}
}
