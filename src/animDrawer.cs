/*
 * Flips the named Animator bool each call.
 */
using UnityEngine;

public class animDrawer : MonoBehaviour {

	public Animator anim;

	public void setBool(string parameter)
	{
		anim.SetBool(parameter, !anim.GetBool(parameter));
	}
}
