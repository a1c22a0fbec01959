using System.Collections.Generic;
using UnityEngine;

public class DragnorbPooler : MonoBehaviour {
    
    [Header("Settings")]
    public int numPooledDragnorbs = 20;
    public bool canExpand = true;

    [Header("Debugging")]
    public GameObject dragnorbPrefab;
    public List<GameObject> dragnorbList;

    // This exposes the pooler to other classes EXTREMELY easily
    public static DragnorbPooler current;

    void Awake()
    {
        current = this;
    }

    // Create all of the objects up front so that we can deactivate them instead of destroying/instantiating (this happens ONCE at first)
    void Start()
    {
        dragnorbList = new List<GameObject>();
        CreateDragnorbs(numPooledDragnorbs);
    }

    public void CreateDragnorbs(int amountToCreate = 1)
    {
        for (int i = 0; i < amountToCreate; i++)
        {
            GameObject newDragnorb = Instantiate(dragnorbPrefab);
            newDragnorb.SetActive(false);
            newDragnorb.transform.parent = this.transform;
            dragnorbList.Add(newDragnorb);
        }
    }

	// lazy "GetPooledObject"
	public GameObject GetPooledDragnorb ()
    {
        for (int i = 0; i < dragnorbList.Count; i++)
        {
            if (!dragnorbList[i].activeInHierarchy)
            {
                dragnorbList[i].SetActive(true);
                dragnorbList[i].GetComponent<CollectableBehavior>().OnRespawn();
                return dragnorbList[i];
            }
        }

        // If we are allowed to expand, then we should do that.
        if (canExpand)
        {
            CreateDragnorbs(1);
            return GetPooledDragnorb();
        }

        return null;
	}
}
