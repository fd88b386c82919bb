/*
 * Runs a list of Inspector-configured actions when a collider whose tag is in the tag list touches
 * this trigger: setting Animator parameters, sending a message, activating or deactivating
 * GameObjects, or enabling or disabling scripts, with a clip for the last four and an optional
 * score through gameManager. OnTriggerEnter handles onTrigger actions; OnTriggerStay handles
 * onKeypress actions, firing when the action's key is released through ControlFreak2 input while
 * the collider stays inside. Both mark the action taskCompleted, but only OnTriggerStay skips
 * completed actions, so onTrigger actions repeat on every entry. Activation and enabling go
 * through two perform overloads that find the owning action by its list reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class awesomeTrigger : MonoBehaviour {
	
	/// <summary>
	/// Evaluated in list order; several actions can fire from one contact.
	/// </summary>
	public List<action> actions;
	[Space(10)]
	public AudioClip defaultClip;
	/// <summary>
	/// Plays the clips chosen in perform; filled in Awake.
	/// </summary>
	public AudioSource aSource;
	[Space(10)]
	public List<string> tag;

	void Awake () {

		// Reuses an AudioSource already on the object so its settings are kept; otherwise adds one
		// so PlayOneShot in perform has a source.
		if (GetComponent<AudioSource>())
		{
			aSource = GetComponent<AudioSource>();
		}
		else{
			aSource = gameObject.AddComponent<AudioSource>();
		}
	}

    private void OnTriggerEnter(Collider col)
    {
        for (int i = 0; i < actions.Count; i++)
        {
            if (actions[i].subType == action.subtype.onTrigger)
            {
                // The tag test sits inside the loop, so it is repeated for each action but gives
                // the same answer for all of them.
                if (tag.Contains(col.tag))
                {
                    print("Object Triggered: " + col.name);

                    if (actions[i].triggerType == action.type.animator)
                    {
                        Animator anim;
                        // With no Animator assigned on the action, the Animator on the entering
                        // collider's object is used.
                        if (actions[i].animatorClass.anim)
                        {
                            anim = actions[i].animatorClass.anim;
                        }
                        else
                        {
                            anim = col.GetComponent<Animator>();
                        }
                        // boolean writes the configured value to the named parameter; trigger sets
                        // the named trigger and ignores value.
                        switch (actions[i].animatorClass.conditiontype)
                        {
                            case action.animator.type.boolean:
                                anim.SetBool(actions[i].animatorClass.conditionName, actions[i].animatorClass.value);
                                break;
                            case action.animator.type.trigger:
                                anim.SetTrigger(actions[i].animatorClass.conditionName);
                                break;
                        }

                    }
                    else if (actions[i].triggerType == action.type.sendMessage)
                    {
                        GameObject go;
                        // The message goes to the entering object when otherGameObject is empty;
                        // DontRequireReceiver means a target without the named method is not an
                        // error.
                        if (actions[i].sendMessageClass.otherGameObject)
                        {
                            go = actions[i].sendMessageClass.otherGameObject;
                        }
                        else
                        {
                            go = col.gameObject;
                        }

                        print("Send Message Function Initiated.");

                        // The value sent follows sendmessageType. integerValue is a float field,
                        // so the Integer case sends it cast to int.
                        switch (actions[i].sendmessageType)
                        {
                            case action.sendType.Bool:
                                go.SendMessage(actions[i].sendMessageClass.functionName, actions[i].booleanValue, SendMessageOptions.DontRequireReceiver);
                                break;
                            case action.sendType.String:
                                go.SendMessage(actions[i].sendMessageClass.functionName, actions[i].stringValue, SendMessageOptions.DontRequireReceiver);
                                break;
                            case action.sendType.Integer:
                                // The cast truncates, so an integerValue of 2.9 arrives as 2.
                                go.SendMessage(actions[i].sendMessageClass.functionName, (int)actions[i].integerValue, SendMessageOptions.DontRequireReceiver);
                                break;
                            case action.sendType.Float:
                                go.SendMessage(actions[i].sendMessageClass.functionName, actions[i].floatValue, SendMessageOptions.DontRequireReceiver);
                                break;

                        }
                    }
                    else if (actions[i].triggerType == action.type.activate)
                    {
                        // Passes the action's own list; perform finds the action again by that
                        // reference to pick its clips.
                        perform(actions[i].activateDeactivateClass.gameobjects, true);
                    }
                    else if (actions[i].triggerType == action.type.deactivate)
                    {
                        perform(actions[i].activateDeactivateClass.gameobjects, false);
                    }
                    else if (actions[i].triggerType == action.type.enable)
                    {
                        perform(actions[i].enableDisableClass.scripts, true);
                    }
                    else if (actions[i].triggerType == action.type.disable)
                    {
                        perform(actions[i].enableDisableClass.scripts, false);
                    }

                    // The score step runs after the action's effect, whatever its type.
                    if (actions[i].updateScores)
                    {
                        gameManager.instance.increaseScore();
                    }

                    // Set here but not read by this method, so it never stops an onTrigger action.
                    actions[i].taskCompleted = true;
                }
            }



        }
    }



    /// <summary>
    /// Completed actions are skipped, so each keypress action runs once.
    /// </summary>
    private void OnTriggerStay(Collider col)
    {
        for (int i = 0; i < actions.Count; i++)
        {
            if (actions[i].taskCompleted)
            {
                continue;
            }

            if (actions[i].subType == action.subtype.onKeypress)
            {
                if (tag.Contains(col.tag))
                {
                    // Fires on the release of the action's key; key is read only by onKeypress
                    // actions.
                    if (ControlFreak2.CF2Input.GetKeyUp(actions[i].key))
                    {
                        if (actions[i].triggerType == action.type.animator)
                        {
                            Animator anim;
                            if (actions[i].animatorClass.anim)
                            {
                                anim = actions[i].animatorClass.anim;
                            }
                            else
                            {
                                anim = col.GetComponent<Animator>();
                            }
                            switch (actions[i].animatorClass.conditiontype)
                            {
                                case action.animator.type.boolean:
                                    anim.SetBool(actions[i].animatorClass.conditionName, actions[i].animatorClass.value);
                                    break;
                                case action.animator.type.trigger:
                                    anim.SetTrigger(actions[i].animatorClass.conditionName);
                                    break;
                            }

                        }
                        else if (actions[i].triggerType == action.type.sendMessage)
                        {
                            GameObject go;
                            if (actions[i].sendMessageClass.otherGameObject)
                            {
                                go = actions[i].sendMessageClass.otherGameObject;
                            }
                            else
                            {
                                go = col.gameObject;
                            }
                            // Unlike OnTriggerEnter, this path always sends true and ignores
                            // sendmessageType and the value fields.
                            go.SendMessage(actions[i].sendMessageClass.functionName, true, SendMessageOptions.DontRequireReceiver);
                        }
                        else if (actions[i].triggerType == action.type.activate)
                        {
                            perform(actions[i].activateDeactivateClass.gameobjects, true);
                        }
                        else if (actions[i].triggerType == action.type.deactivate)
                        {
                            perform(actions[i].activateDeactivateClass.gameobjects, false);
                        }
                        else if (actions[i].triggerType == action.type.enable)
                        {
                            perform(actions[i].enableDisableClass.scripts, true);
                        }
                        else if (actions[i].triggerType == action.type.disable)
                        {
                            perform(actions[i].enableDisableClass.scripts, false);
                        }

                        if (actions[i].updateScores)
                        {
                            gameManager.instance.increaseScore();
                        }

                        // Marked done so the check at the loop's top skips this action on later
                        // stays.
                        actions[i].taskCompleted = true;
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (tag.Contains(col.tag))
        {
        }
    }


    /// <summary>
    /// Only the action that owns the target list plays its clip and sets its targets.
    /// </summary>
    void perform(List<GameObject> targets, bool value)
	{
		// Matches by reference, not contents: two actions sharing one list object would both play
		// a clip and set the targets, and a list owned by no action changes nothing. Example:
		// actions 0 and 2 deactivate different lists; passing action 2's list skips action 0 and
		// runs only action 2's clip and loop.
		for(int i=0;i<actions.Count;i++)
		{
			if (actions[i].activateDeactivateClass.gameobjects != targets)
			{
				continue;
			}
			if (value)
			{
				// The action's own clip wins, defaultClip is the fallback, and with neither the
				// change is silent.
				if (actions[i].activateDeactivateClass.activateClip)
				{
					aSource.PlayOneShot (actions[i].activateDeactivateClass.activateClip);
				}
				else if (defaultClip)
				{
					aSource.PlayOneShot(defaultClip);
				}
			}
			else
			{
				if (actions[i].activateDeactivateClass.deactivateClip)
				{
					aSource.PlayOneShot(actions[i].activateDeactivateClass.deactivateClip);
				}
				else if (defaultClip)
				{
					aSource.PlayOneShot(defaultClip);
				}
			}

			// Every listed object takes the same state.
			for(int j=0;j<targets.Count;j++)
			{
				targets[j].SetActive(value);
			}
		}
	}

	/// <summary>
	/// Same pattern for scripts.
	/// </summary>
	void perform(List<MonoBehaviour> targets, bool value)
	{
		// Same reference match, against enableDisableClass.scripts; setting enabled toggles only
		// the component, not its GameObject.
		for(int i=0;i<actions.Count;i++)
		{
			if (actions[i].enableDisableClass.scripts != targets)
			{
				continue;
			}
			if (value)
			{
				if (actions[i].enableDisableClass.enableClip)
				{
					aSource.PlayOneShot(actions[i].enableDisableClass.enableClip);
				}
				else if (defaultClip)
				{
					aSource.PlayOneShot(defaultClip);
				}
			}
			else
			{
				if (actions[i].enableDisableClass.disableClip)
				{
					aSource.PlayOneShot(actions[i].enableDisableClass.disableClip);
				}
				else if (defaultClip)
				{
					aSource.PlayOneShot(defaultClip);
				}
			}

			for(int j=0;j<targets.Count;j++)
			{
				targets[j].enabled=value;
			}
		}
	}

	/// <summary>
	/// Serializable so each action is edited in the Inspector; only the nested object matching
	/// triggerType is read when it fires.
	/// </summary>
	[System.Serializable]
	public class action
	{
		public string actionName;

		[Space(10)]
		public animator animatorClass;
		public sendMessage sendMessageClass;
		public activateDeactivate activateDeactivateClass;
		public enableDisable enableDisableClass;

		[Space(10)]
		public type triggerType;
		public subtype subType;

		[Space(10)]
		public KeyCode key;

		[Space(10)]
		public bool updateScores;
		/// <summary>
		/// A serialized field, so a value saved as true in the Inspector stops a keypress action
		/// from ever running.
		/// </summary>
		public bool taskCompleted;

		public enum type{sendMessage,animator,activate,deactivate,enable,disable}
		public enum subtype{onTrigger,onKeypress}

		/// <summary>
		/// Read only by the onTrigger sendMessage path.
		/// </summary>
		[Space(10), Header("Send Message Parameters:")]
		public sendType sendmessageType;

		[Space(10)]
		public float floatValue;
		/// <summary>
		/// Declared as float; the Integer type sends it cast to int.
		/// </summary>
		public float integerValue;
		public bool booleanValue;
		public string stringValue;

		/// <summary>
		/// Chooses which of the four value fields OnTriggerEnter sends.
		/// </summary>
		public enum sendType{Integer,Float, Bool, String}

		[System.Serializable]
		public class sendMessage
		{
			public string functionName;
			/// <summary>
			/// Optional; when empty the colliding object receives the message.
			/// </summary>
			public GameObject otherGameObject;
		}


		[System.Serializable]
		public class animator
		{
			/// <summary>
			/// Used only when conditiontype is boolean.
			/// </summary>
			public bool value;
			public type conditiontype;
			public string conditionName;
			/// <summary>
			/// Optional; when empty the collider's Animator is used.
			/// </summary>
			public Animator anim;

			public enum type{trigger,boolean}
		}

		[System.Serializable]
		public class activateDeactivate
		{
			public List<GameObject> gameobjects;
            public AudioClip activateClip;
            public AudioClip deactivateClip;
		}

		[System.Serializable]
		public class enableDisable
		{
			public List<MonoBehaviour> scripts;
            public AudioClip enableClip;
            public AudioClip disableClip;
        }
	}


}
