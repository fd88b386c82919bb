using UnityEngine;
using StartApp;

public class StartAppBackPlugin : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartApp.StartAppWrapper.showSplash();
        StartApp.StartAppWrapper.loadAd();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // The SDK gets this object's name; true means its back dialog handles the key press,
            // and only false quits here.
            if (StartApp.StartAppWrapper.onBackPressed(gameObject.name))
            {
                // StartAppWrapper will handle when the backpress dialog closes
            }
            else
            {
                // Ignore, allow normal functioning. i.e. App will close
                exit();
            }
        }
    }

    // exit app
    private void exit()
    {
        Application.Quit();
    }
}
