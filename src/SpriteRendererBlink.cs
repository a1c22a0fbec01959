/*
 * Toggles the sprite renderer on and off every blinkTime seconds while enabled.
 */
using UnityEngine;
using System.Collections;

public class SpriteRendererBlink : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
	public float blinkTime = 0.2f;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void OnEnable()
	{
		// Clears any earlier loop so two coroutines never toggle the renderer at once.
		StopAllCoroutines();
		StartCoroutine(Blink());
	}

	IEnumerator Blink()
	{
		while (true)
		{
			yield return new WaitForSeconds(blinkTime);
			spriteRenderer.enabled = !spriteRenderer.enabled;
		}
	}
}
