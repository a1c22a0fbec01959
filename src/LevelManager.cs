/*
 * On Start, builds a levelWidth by levelHeight grid of tiles under the Level Container. Each tile
 * gets a coordinate label and a randomly chosen dragnorb pattern as a child.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{

	[Header("Dragnorbs Spawn Rules")]
	public GameObject[] patternPrefabs;
	public int[] patternNumbers;

	GameObject previousTile;

	public GameObject tilePrefab;
	public Vector3 tileOffset;
	public int levelHeight = 5;
	public int levelWidth = 5;
	public float tileSize = 15.0f;
	public bool noHorizontalAdjacentDuplicates = true;
	public bool noVerticalAdjacentDuplicates = true;

	GameObject levelContainer;
	
	void Start () {
		GenerateLevel();
	}

	void GenerateLevel () {
		levelContainer = GameObject.Find("Level Container");
		for (int y = 0; y < levelHeight; y++) {
			for (int x = 0; x < levelWidth; x++) {
				GameObject thisTile;
				thisTile = Instantiate(tilePrefab);
				thisTile.transform.parent = levelContainer.transform;
				// Rows run downward, so y 2 with tileSize 15 sits at -30, before tileOffset is
				// added.
				thisTile.transform.position = new Vector3(x * tileSize, y * -tileSize, 0f) + tileOffset;
				thisTile.GetComponentInChildren<TextMesh>().text = "(" + x + "," + y + ")";
				// Since x is always below levelWidth, this holds only for the last column, such as
				// x 4 when the width is 5.
				if(x%levelWidth - (levelWidth - 1) == 0) {
					thisTile.GetComponentInChildren<TextMesh>().text += "\nRow End";
				}

				GameObject thisDragnorbCluster = Instantiate(DecideDragnorbCluster());
				thisDragnorbCluster.transform.position = thisTile.transform.position;
				thisDragnorbCluster.transform.parent = thisTile.transform;
			}
		}
	}

	/// <summary>
	/// Picks a random pattern, excluding the one picked last when that option is on. previousTile
	/// carries across rows, so a row's first tile also avoids the previous row's last.
	/// </summary>
	GameObject DecideDragnorbCluster () {

		List<GameObject> pattern = new List<GameObject>();

		for (int i = 0; i < patternPrefabs.Length; i++) {
			pattern.Add(patternPrefabs[i]);
			if (noHorizontalAdjacentDuplicates && previousTile == patternPrefabs[i]) {
				pattern.RemoveAt(pattern.Count - 1);
				continue;
			}
		}
		GameObject chosenPattern = pattern[Random.Range(0, pattern.Count)];
		previousTile = chosenPattern;
		return chosenPattern;
	}
}
