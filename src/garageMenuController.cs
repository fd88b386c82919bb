/*
 * Switches the garage between three animated panels through each Animator's "init" bool, so the
 * requested panel's bool becomes true and the other two become false. Opening the main or paint
 * panel also refreshes the vehicle selection. The class can toggle the watch-video panel and
 * request a rewarded video, and it stores itself in a static field on Awake.
 */
using UnityEngine;

public class garageMenuController : MonoBehaviour {
    public static garageMenuController instance;

    public Animator mainPanelAnim, weaponPanelAnim, paintPanel;

    [Space(10)]
    public GameObject watchVideoPanel;

    void Awake() {
        instance = this;
        // Custom icon ads stay hidden while the garage is open; customAds.instance must already
        // exist here, or this line throws a NullReferenceException.
        customAds.instance.showCustomIconAds(false);
    }

    public void showMainPanel() {
        if (!mainPanelAnim.GetBool("init")) {

            mainPanelAnim.SetBool("init", true);
        }

        if (weaponPanelAnim.GetBool("init")) {
            weaponPanelAnim.SetBool("init", false);
        }
        if (paintPanel.GetBool("init")) {
            paintPanel.SetBool("init", false);
        }

        VehicleSelection.instance.currentProductInfo();
        VehicleSelection.instance.initializeWeapons();
    }

    public void showWeaponPanel() {
        if (!weaponPanelAnim.GetBool("init")) {

            weaponPanelAnim.SetBool("init", true);
        }

        if (mainPanelAnim.GetBool("init")) {
            mainPanelAnim.SetBool("init", false);
        }
        if (paintPanel.GetBool("init")) {
            paintPanel.SetBool("init", false);
        }
    }

    public void showPaintPanel() {
        if (!paintPanel.GetBool("init")) {

            paintPanel.SetBool("init", true);
        }

        if (mainPanelAnim.GetBool("init")) {
            mainPanelAnim.SetBool("init", false);
        }
        if (weaponPanelAnim.GetBool("init")) {
            weaponPanelAnim.SetBool("init", false);
        }

        VehicleSelection.instance.initializeWeapons();
    }

    public void showWatchVideoPanel(bool val) {
        watchVideoPanel.SetActive(val);
    }

    public void watchVideo() {
        if (adsController.instance) {
            adsController.instance.showRewardedVideo();
        }
        else {
            print("Adscontroller not found.");
        }
    }
}
