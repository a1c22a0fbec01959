/*
 * Applies a chosen dragon head sprite if it is unlocked.
 */
using UnityEngine;

public class HeadPicker : MonoBehaviour {

	public static int selectedDragonHead = 0;
	SpriteRenderer dragonHeadSprite;
	MenuManager menuManager;
	public GameObject confirmPurchaseScreen;

	void Start ()
	{
		dragonHeadSprite = GameObject.FindWithTag("DragonHeadSprite").GetComponent<SpriteRenderer>();
		menuManager = FindObjectOfType(typeof(MenuManager)) as MenuManager;
	}

	public void ChooseHead(int whichHead)
	{
		// A head counts as unlocked only when its PlayerPrefs key exists. Otherwise the choice is
		// stored and the purchase screen opens.
		if(!(PlayerPrefs.HasKey("dragonHead" + whichHead.ToString())))
		{
			Debug.Log("Dragon head has not been unlocked.");
			selectedDragonHead = whichHead;
			confirmPurchaseScreen.SetActive(true);
		}
		else
		{
			dragonHeadSprite.sprite = menuManager.dragonSprites[whichHead].sprite;

		}
	}
}
