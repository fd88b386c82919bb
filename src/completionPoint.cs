/*
 * Invokes every listed event when a collider with a listed tag enters, vibrating the device once
 * per event.
 */
using UnityEngine;
using System.Collections.Generic;

public class completionPoint : MonoBehaviour {

	public List<string> tags;
	public List<UnityEngine.Events.UnityEvent> events;

	void OnTriggerEnter(Collider col)
	{
		if (tags.Contains(col.tag))
		{
			for(int i=0;i<events.Count; i++)
			{
			events[i].Invoke();
                Handheld.Vibrate();
			}
		}
	}
}
