/*
 * Finish trigger that, when the Player enters, plays its child particle effects and either stops
 * car control in playMode or shows a win panel and adds cashReward to the saved cash in
 * editorMode. The static instance points at the last one to wake, and setPosition moves other
 * objects onto it.
 */
using UnityEngine;


public class finishingPoint : MonoBehaviour {

    public enum type { editorMode, playMode };
    public type finishType;

    public static finishingPoint instance;

    public Renderer rend;

    public particles particlesContainer;

    public int cashReward=5000;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Includes inactive children and appends to whatever the Inspector list already holds.
        for(int i=0; i< GetComponentsInChildren<ParticleSystem>(true).Length; i++)
        {
            particlesContainer.graffitee.Add(GetComponentsInChildren<ParticleSystem>(true)[i]);
        }
    }



    public void setPosition(GameObject go)
    {
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
    }

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
            for(int i=0; i < particlesContainer.graffitee.Count; i++)
            {
                particlesContainer.graffitee[i].Play(true);
            }

            if (finishType == type.playMode)
            {
                col.GetComponent<RCC_CarControllerV3>().canControl = false;
            }

            if (finishType == type.editorMode)
			{
                if (inGameUiManager.instance)
                {
				    StartCoroutine(inGameUiManager.instance.showWinPanel(true,"You've reached the finishing point, this level is completed, you can go back to editor mode to customize the level to your liking.",2f));
                }

                // GetInt returns 0 when no cash is saved; with the default reward, 1200 stored
                // becomes 6200.
                int val = PlayerPrefs.GetInt("cash");
				val += cashReward;
				PlayerPrefs.SetInt("cash", val);
				PlayerPrefs.Save ();
			}
		}
	}

	public void showHide(bool val)
	{
        rend.enabled = val;

        for (int i = 0; i < particlesContainer.graffitee.Count; i++)
        {
            // Stop's bool selects whether child systems stop too, so both showing and hiding stop
            // the effects.
            particlesContainer.graffitee[i].Stop(val);
        }
    }

	public void OnDestroy()
	{
		print ("On Destroy Function Called.");
        // Tells objectsContainer, when it exists, that this object is being destroyed.
        if (objectsContainer.instance)
        {
            objectsContainer.instance.findObject(gameObject);
        }
    }

    [System.Serializable]
    public class particles
    {
        public System.Collections.Generic.List<ParticleSystem> graffitee;
    }

}
