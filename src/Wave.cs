/*
 * Settings for one wave slot; WaveManager activates one of waves at random.
 */
using UnityEngine;

[System.Serializable]
public class Wave
{
	public string name = "Wave";
	public GameObject[] waves;
	public float waveLength = 60;
	public GameObject trailToAddAtWaveStart;
	public GameObject objectToDeactivateAtWaveStart;
}
