using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full screen image that fades the picture to black before a video ends. Needs an Image on the
/// same object.
/// </summary>
[RequireComponent(typeof(Image))]
public class lanroLia_ScreenFadeImage : MonoBehaviour {

	public static lanroLia_ScreenFadeImage Instance { get; private set; }

	[Tooltip("Seconds the fade to black takes")]
	public float fadeTime = 1.5f;

	public bool isFading { get; private set; }

	private Image image;

	void Awake(){
		Instance = this;
		image = GetComponent<Image> ();
		setAlpha (0f);
	}

	/// <summary>Fades the image to opaque over fadeTime, then calls done (may be null).</summary>
	public void FadeOut(Action done){
		StopAllCoroutines ();
		StartCoroutine (fade (done));
	}

	IEnumerator fade(Action done){
		isFading = true;
		for (float t = 0f; t < fadeTime; t += Time.deltaTime) {
			setAlpha (t / fadeTime);
			yield return null;
		}
		setAlpha (1f);
		isFading = false;
		if (done != null) {
			done ();
		}
	}

	/// <summary>Clears the image at once.</summary>
	public void FadeInInstant(){
		StopAllCoroutines ();
		isFading = false;
		setAlpha (0f);
	}

	void setAlpha(float a){
		Color c = image.color;
		c.a = a;
		image.color = c;
	}
}
