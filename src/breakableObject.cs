/*
 * Keeps child rigidbodies still until a Player collider enters moving fast enough along world z,
 * then makes them non-kinematic so physics takes over.
 */
using UnityEngine;

public class breakableObject : MonoBehaviour {

	public System.Collections.Generic.List<Rigidbody> rbs;
	public float threshold = 20f;

	void Awake () {
		init();
	}

	void init()
	{
		for(int i=0;i<transform.GetComponentsInChildren<Rigidbody>(true).Length; i++)
		{
			rbs.Add(transform.GetComponentsInChildren<Rigidbody>(true)[i]);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			// With threshold 20, a z velocity of 25 breaks it; negative z velocity never does.
			if (col.GetComponent<Rigidbody>().velocity.z >= threshold)
			{
				breakMe();
			}
		}
	}

	void breakMe()
	{
		for(int i=0; i<rbs.Count;  i++)
		{
			rbs[i].isKinematic = false;
		}
	}
}
