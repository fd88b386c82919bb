/*
 * Runs a once-per-second countdown and, when it reaches zero, fires a list of inspector-set
 * actions and then freezes the game. Start schedules timer, which reads the pause, win, game-over
 * and objective-panel state from inGameUiManager to decide whether to tick. The tick that hits
 * zero starts the performTask coroutine and sets timeUp, and the following tick sets
 * Time.timeScale to 0 and cancels the schedule. reset undoes the freeze, refills remainingTime
 * from maxTime and schedules timer again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class TimeController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so with more than one TimeController in the scene it holds whichever one woke
    /// last.
    /// </summary>
    public static TimeController instance;

    /// <summary>
    /// One step run when time is up; triggerType picks which of the four settings objects below is
    /// read, and the others are ignored for that step.
    /// </summary>
    [Serializable]
    public class action
    {
        public string actionName;

        public enum subtype { onTrigger, onKeypress }

        public enum type { sendMessage, animator, activate, deactivate, enable, disable }

        [Serializable]
        public class sendMessage
        {
            public string functionName;
            public GameObject otherGameObject;
            public enum type { Boolean, Integer, Float, String }
            /// <summary>
            /// Selects which one of the four value fields below is passed as the message argument;
            /// the other three are not sent.
            /// </summary>
            public type conditiontype;

            [Space(10)]
            public bool booleanValue;
            public int integerValue;
            public float floatValue;
            public string stringValue;

            [Space(10)]
            public float delay = 3;
        }

        [Serializable]
        public class animator
        {
            public bool value;
            public enum type { trigger, boolean }
            /// <summary>
            /// With boolean, conditionName is set to value; with trigger, value is ignored and
            /// conditionName is fired.
            /// </summary>
            public type conditiontype;
            public string conditionName;
            public Animator anim;
        }

        [Serializable]
        public class activateDeactivate
        {
            public List<GameObject> gameobjects;
        }

        [Serializable]
        public class enableDisable
        {
            public List<MonoBehaviour> scripts;
        }

        [Space(10)]
        public animator animatorClass;
        public sendMessage sendMessageClass;
        public activateDeactivate activateDeactivateClass;
        public enableDisable enableDisableClass;

        [Space(10)]
        public type triggerType;
    }

    public List<action> actions;

    [Space(10)]
    public float maxTime;
    /// <summary>
    /// Drops by one per tick and is kept between 0 and maxTime; reset sets it back to maxTime.
    /// </summary>
    public float remainingTime;

    [Space(10)]
    public Text timeText;

    /// <summary>
    /// Set on the tick that reaches zero; the next tick sees it and freezes the game, and reset
    /// clears it.
    /// </summary>
    public bool timeUp;

    private void Awake()
    {
        instance = this;
        if (timeText)
        {
            timeText.text = " ";
        }
    }

    // Use this for initialization
    void Start()
    {
        // First tick comes one second after Start, then one per second.
        InvokeRepeating("timer", 1, 1);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void timer()
    {
        // Runs on the tick after timeUp was set, so the actions started on the previous tick get
        // one interval before time stops; it is skipped while the game is already over, won or
        // paused.
        if (timeUp == true && !inGameUiManager.instance.gameOver
            && !inGameUiManager.instance.win && !inGameUiManager.instance.paused)
        {
            print("Invoke Repeating Canceled.");
            Time.timeScale = 0f;
            // Cancels every Invoke on this component, so no further ticks run until reset
            // schedules timer again.
            CancelInvoke();
        }

        // Counting pauses while the objective panel is shown or once the game is over or won.
        if (!inGameUiManager.instance.objectivePanel.activeSelf && timeUp == false
            && !inGameUiManager.instance.gameOver
            && !inGameUiManager.instance.win)
        {
            remainingTime--;
            // Keeps the value in range: with maxTime 60, a tick from 0.5 gives -0.5, clamped to 0,
            // and a starting value of 70 becomes 69, cut to 60.
            remainingTime = Mathf.Clamp(remainingTime, 0, maxTime);

            if (timeText)
            {
                if (!timeText.enabled)
                {
                    timeText.enabled = true;
                }

                timeText.text = "Timer: " + remainingTime.ToString() + " / " + maxTime.ToString();
            }            

            // Example: maxTime 60 and remainingTime 1 gives 0 here, the text reads Timer: 0 / 60,
            // the actions start and timeUp blocks any further countdown.
            if (remainingTime <= 0 && timeUp == false)
            {
                StartCoroutine(performTask());
                timeUp = true;
            }
        }
    }

    IEnumerator performTask()
    {
        // Runs the actions in list order; only sendMessage steps yield, so every step before the
        // first sendMessage runs in the same frame.
        for (int i = 0; i < actions.Count; i++)
        {
            switch (actions[i].triggerType)
            {
                case action.type.animator:
                    Animator anim = actions[i].animatorClass.anim;
                    switch (actions[i].animatorClass.conditiontype)
                    {
                        case action.animator.type.boolean:
                            anim.SetBool(actions[i].animatorClass.conditionName, actions[i].animatorClass.value);
                            break;
                        case action.animator.type.trigger:
                            anim.SetTrigger(actions[i].animatorClass.conditionName);
                            break;
                    }
                    break;
                case action.type.sendMessage:
                    GameObject otherObject = actions[i].sendMessageClass.otherGameObject;

                    yield return new WaitForSeconds(actions[i].sendMessageClass.delay);
                    switch (actions[i].sendMessageClass.conditiontype)
                    {
                        case action.sendMessage.type.Boolean:
                            // DontRequireReceiver means no error is raised when nothing on the
                            // target has a method with this name.
                            otherObject.SendMessage(actions[i].sendMessageClass.functionName, actions[i].sendMessageClass.booleanValue, SendMessageOptions.DontRequireReceiver);
                            break;
                        case action.sendMessage.type.Integer:
                            otherObject.SendMessage(actions[i].sendMessageClass.functionName, actions[i].sendMessageClass.integerValue, SendMessageOptions.DontRequireReceiver);
                            break;
                        case action.sendMessage.type.Float:
                            otherObject.SendMessage(actions[i].sendMessageClass.functionName, actions[i].sendMessageClass.floatValue, SendMessageOptions.DontRequireReceiver);
                            break;
                        case action.sendMessage.type.String:
                            otherObject.SendMessage(actions[i].sendMessageClass.functionName, actions[i].sendMessageClass.stringValue, SendMessageOptions.DontRequireReceiver);
                            break;
                    }
                    break;
                case action.type.activate:
                    perform(actions[i].activateDeactivateClass.gameobjects, true);
                    break;
                case action.type.deactivate:
                    perform(actions[i].activateDeactivateClass.gameobjects, false);
                    break;
                case action.type.enable:
                    perform(actions[i].enableDisableClass.scripts, true);
                    break;
                case action.type.disable:
                    perform(actions[i].enableDisableClass.scripts, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets each listed object active or inactive; the list itself must not be null.
    /// </summary>
    void perform(List<GameObject> targets, bool value)
    {
        int count = targets.Count;
        for (int a = 0; a < count; a++)
        {
            targets[a].SetActive(value);
        }
    }

    /// <summary>
    /// Turns each listed script on or off without changing whether its GameObject is active.
    /// </summary>
    void perform(List<MonoBehaviour> targets, bool value)
    {
        int count = targets.Count;
        for (int a = 0; a < count; a++)
        {
            targets[a].enabled = value;
        }
    }

    public void reset()
    {
        // Hides the lose and rewarded-video panels and sets Time.timeScale back to 1, which the
        // time-up tick sets to 0.
        inGameUiManager.instance.showLosePanel(false);
        inGameUiManager.instance.showGameOverRewardedVideoPanel(false);
        Time.timeScale = 1f;
        // Cancelled first so an old schedule and the new one below do not both call timer, which
        // would count down twice per second.
        CancelInvoke("timer");
        remainingTime = maxTime;

        if (timeText)
        {
            timeText.text = "Timer: " + remainingTime.ToString() + " / " + maxTime.ToString();

        }        
        timeUp = false;
        InvokeRepeating("timer", 1, 1);
        print("Time Reset.");
    }
}
