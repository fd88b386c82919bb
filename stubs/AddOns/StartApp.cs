// Stand-in for the StartApp ad SDK: a loaded ad is ready until the back button shows it.
using UnityEngine;

namespace StartApp
{
    public static class StartAppWrapper
    {
        static bool adReady;

        public static void showSplash() { Debug.Log("[StartApp] splash shown"); }
        public static void loadAd() { adReady = true; }

        public static bool onBackPressed(string gameObjectName)
        {
            if (!adReady) return false;
            adReady = false;
            Debug.Log("[StartApp] return ad shown");
            return true;
        }
    }
}

public class StartAppAd : MonoBehaviour
{
    public static StartAppAd instance;

    void Awake() { instance = this; }

    public void showOfferAd() { Debug.Log("[StartApp] offer ad shown"); }
}
