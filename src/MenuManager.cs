/*
 * The customize menu's store. The dragnorb wallet is the saved int currentDragnorbs; dragon heads
 * are unlocked by the saved keys "dragonHead"+i and trails by "trail"+i, head 0 and trail 0 being
 * the free defaults. Purchases reach it through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;
    public Image[] dragonSprites;
    public TrailPicker trailPicker;

    void Awake()
    {
        instance = this;
        PlayerPrefs.SetInt("dragonHead0", 1);
        PlayerPrefs.SetInt("trail0", 1);
    }

    /// <summary>
    /// Adds dragnorbs to the wallet; bought tells a purchased pack from a reward.
    /// </summary>
    public void BuyDragnorbs(int amount, bool bought)
    {
        PlayerPrefs.SetInt("currentDragnorbs", PlayerPrefs.GetInt("currentDragnorbs") + amount);
        Debug.Log((bought ? "Bought " : "Rewarded ") + amount + " dragnorbs.");
    }

    public void UnlockEverything()
    {
        for (int i = 0; i < dragonSprites.Length; i++)
        {
            PlayerPrefs.SetInt("dragonHead" + i, 1);
        }
        for (int i = 0; i < trailPicker.trails.Length; i++)
        {
            PlayerPrefs.SetInt("trail" + i, 1);
        }
    }

    public static bool IsTrailAvailable(int whichTrail)
    {
        return whichTrail == 0 || PlayerPrefs.HasKey("trail" + whichTrail);
    }
}
