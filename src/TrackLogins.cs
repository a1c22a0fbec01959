/*
 * Stores the first launch time in PlayerPrefs and, on later launches, sends a one-time analytics
 * event once 1, 3, 7 and 30 days have passed since then.
 */
using KHD;
using UnityEngine;

public class TrackLogins : MonoBehaviour {
    private System.DateTime currentDate;
    private System.DateTime oldDate;
    private System.DateTime installDate;
    // Use this for initialization
    void Start () {
        currentDate = System.DateTime.Now;

        // Only the first launch writes installDate, so later launches measure from it.
        if(!PlayerPrefs.HasKey("installDate")) {
            PlayerPrefs.SetString("installDate", DateTimeToString(System.DateTime.Now));
            Debug.Log("First time playing.");
        }

        installDate = StringToDateTime(PlayerPrefs.GetString("installDate"));

        System.TimeSpan timeSpan = currentDate.Subtract(installDate);

        Debug.Log("Installed on " + installDate.ToString() + "\nCurrent Date:  " + currentDate.ToString() + "\nDifference: " + timeSpan.ToString());

        //Check logins after 1
        if(timeSpan.TotalDays >= 1 && !PlayerPrefs.HasKey("loginAfter1Day")) {
            // Each milestone sets its own key after logging, so it fires at most once; one launch
            // can fire several, e.g. 4 days after install sends both the 1-day and 3-day events.
            SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("Returned After 1 Day");
            PlayerPrefs.SetInt("loginAfter1Day", 1);
        }
        if (timeSpan.TotalDays >= 3 && !PlayerPrefs.HasKey("loginAfter3Days")) {
            SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("Returned After 3 Days");
            PlayerPrefs.SetInt("loginAfter3Days", 1);
        }
        if (timeSpan.TotalDays >= 7 && !PlayerPrefs.HasKey("loginAfter7Days")) {
            SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("Returned After 7 Days");
            PlayerPrefs.SetInt("loginAfter7Days", 1);
        }
        if (timeSpan.TotalDays >= 30 && !PlayerPrefs.HasKey("loginAfter30Days")) {
            SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("Returned After 30 Days");
            PlayerPrefs.SetInt("loginAfter30Days", 1);
        }
    }
	
    void OnApplicationQuit() {
        
    }

    public static System.DateTime StringToDateTime(string stringDate) {
        // Reverses DateTimeToString: the string holds the Int64 from DateTime.ToBinary, which
        // keeps the DateTimeKind.
        return System.DateTime.FromBinary(System.Convert.ToInt64(stringDate));
    }

    public static string DateTimeToString(System.DateTime date) {
        return date.ToBinary().ToString();
    }

}
