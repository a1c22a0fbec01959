/*
 * Holds the New Game Plus flag that the enemies read to speed up. StageManager turns it on when
 * the chase leads back to the forest.
 */
using UnityEngine;

public class NewGamePlusManager : MonoBehaviour
{
    public static NewGamePlusManager instance;
    public bool isNewGamePlus;

    void Awake()
    {
        instance = this;
    }

    public void ActivateNewGamePlus()
    {
        isNewGamePlus = true;
        Debug.Log("New Game Plus activated.");
    }
}
