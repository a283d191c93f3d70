/*
 * Cycles an Image through Sprites while the component is enabled, restarting from the first sprite
 * on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour {
	public Image graphic;
	public Sprite[] Sprites;
	private int index = 0;
	private float switchTime = 0.3f;

	void Awake(){
		if (graphic == null) {
			graphic = GetComponent<Image>();
		}
	}

	private void nextSprite()
	{

		// Wraps to 0 past the end, so with 3 sprites the index goes 1, 2, 0.
		index = (index + 1) % Sprites.Length;
		graphic.sprite = Sprites[index];
	}

	void OnDisable()
	{
		CancelInvoke("nextSprite");
	}

	void OnEnable()
	{
		index = 0;
		graphic.sprite = Sprites[index];
		// The first switch comes after 0.75 seconds and then every switchTime; OnDisable cancels
		// it.
		InvokeRepeating("nextSprite", 0.75f, switchTime);
	}
}
