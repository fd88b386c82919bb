using UnityEngine.UI;
using UnityEngine;

public class messageHandler : MonoBehaviour {
    public static messageHandler instance;
    /// <summary>
    /// This script lets you play simple animations lets you showcase some messages.
    /// Example: Pressed target and pressed instantiator.
    /// </summary>

    public Animator anim;
    public Text messageText;

    void Awake() {
        instance = this;
    }

    public void showMessagePanel(string message) {
        anim.SetTrigger("init");
        messageText.text = message; // im using a reference object.
    }
}
