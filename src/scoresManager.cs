/*
 * Counts scores toward a target and, the first time the target is reached, runs every configured
 * action in list order. Each action picks one behaviour by triggerType: it sets an animator bool
 * or trigger, sends a named message to listed objects, activates or deactivates objects, or
 * enables or disables scripts. Awake also sets Time.timeScale back to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using VacuumShaders.CurvedWorld;
using UnityEngine.UI;

public class scoresManager : MonoBehaviour {


	public static scoresManager instance;

	/// <summary>
	/// Holds settings for every kind of behaviour, but performTask reads only the one that matches
	/// triggerType.
	/// </summary>
	[System.Serializable]
	public class action {

		public string actionName;

		[Space(10)]
		public animator animatorClass;
		public sendMessage sendMessageClass;
		public activateDeactivate activateDeactivateClass;
		public enableDisable enableDisableClass;

		[Space(10)]
		public type triggerType;

		/// <summary>
		/// targetObjectName is used only in the log line; the message goes to otherGameObject.
		/// </summary>
		[System.Serializable]
		public class sendMessage{

			public string functionName;
			public List<go> otherGameObject;

			[System.Serializable]
			public class go{

				public string targetObjectName;

				public GameObject otherGameObject;

			}

		}

		[System.Serializable]
		public class animator{

			public bool value;

			public enum type{
			
				trigger,
				boolean

			};
			public type conditiontype;
			public string conditionName;
			public Animator anim;

		}

		[System.Serializable]
		public class activateDeactivate{

			public List<GameObject> gameobjects;

		}

		[System.Serializable]
		public class enableDisable{

			public List<MonoBehaviour> scripts;

		}

		public enum subtype{

			onTrigger,
			onKeypress

		};

		public enum type{
		
			sendMessage,
			animator,
			activate,
			deactivate,
			enable,
			disable

		};

	}

	public List<action> actions;

	[Space(10)]
	public int scoresToWin;
	public int currentScores;

	[Space(10)]
	public Text scoresText;


	public bool completed;

	// Use this for initialization
	void Awake () {

		instance = this;

		Time.timeScale = 1f;

	}

	/// <summary>
	/// currentScores never exceeds scoresToWin, and completed makes performTask run once. With
	/// scoresToWin 3, the third call runs the actions and later calls keep showing 3 / 3. With
	/// scoresToWin 0, the first call completes at once.
	/// </summary>
	public void increaseScore(){
	
		if(currentScores < scoresToWin){

			currentScores += 1;

		}

		if (currentScores == scoresToWin && !completed) {

			completed = true;

			performTask ();

		}

		if (scoresText) {
		
			scoresText.text = currentScores + " / " + scoresToWin;
		
		}

	}

	void performTask(){
	
		for (int i = 0; i < actions.Count; i++) {
		
			switch (actions [i].triggerType) {
			
			case action.type.animator:

				Animator anim = actions [i].animatorClass.anim;

				switch (actions [i].animatorClass.conditiontype) {

				case action.animator.type.boolean:

					anim.SetBool (actions [i].animatorClass.conditionName, actions [i].animatorClass.value);

					break;

				case action.animator.type.trigger:

					anim.SetTrigger (actions [i].animatorClass.conditionName);	

					break;

				}

				break;

			case action.type.sendMessage:

				print ("Executing SendMessage Action(s)...");
			
				for (int a = 0; a < actions [i].sendMessageClass.otherGameObject.Count; a++) {

					GameObject go = actions [i].sendMessageClass.otherGameObject [a].otherGameObject;

					// DontRequireReceiver lets targets that lack the named method be skipped
					// without an error.
					go.SendMessage (actions [i].sendMessageClass.functionName, SendMessageOptions.DontRequireReceiver);

					print ("Sending messages to: " + actions [i].sendMessageClass.otherGameObject [a].targetObjectName);


				}

				break;

			case action.type.activate:
			
				perform (actions [i].activateDeactivateClass.gameobjects, true);	
			
				break;

			case action.type.deactivate:
			
				perform (actions [i].activateDeactivateClass.gameobjects, false);			
			
				break;

			case action.type.enable:
				
				perform (actions [i].enableDisableClass.scripts, true);			
				
				break;

			case action.type.disable:
				
				perform (actions [i].enableDisableClass.scripts, false);			
				
				break;


			}

		}
	
	}

	/// <summary>
	/// Overloaded for objects (SetActive) and for scripts (enabled). The action type decides which
	/// list is passed and with which value.
	/// </summary>
	void perform(List<GameObject> targets, bool value){
	
		for (int i = 0; i < targets.Count; i++) {
		
			targets [i].SetActive (value);
		
		}
	
	}

	void perform(List<MonoBehaviour> targets, bool value){

		for (int i = 0; i < targets.Count; i++) {

			targets[i].enabled = value;
			
		}

	}

	public void reset(){

		CancelInvoke ("timer");

		InvokeRepeating ("timer", 1, 1);

		print ("Time Reset.");

	}

}
