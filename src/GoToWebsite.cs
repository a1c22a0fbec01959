/*
 * Opens the Android link on Android and the Apple link on every other platform.
 */
using UnityEngine;

public class GoToWebsite : MonoBehaviour {
	public string AppleURL = "http://";
	public string AndroidURL = "http://";
	
	public void OpenURL()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL(AndroidURL);
		}
		else
		{
			Application.OpenURL(AppleURL);
		}
	}
}
