/*
 * Fades every UI Image, Text and renderer material in this GameObject's hierarchy in or out
 * together, each capped at the alpha it had when Awake recorded it. Fade, fadeOutInstant and
 * updateSingleAlphaValueGraphic share one dictionary of recorded alphas, so a fade-in restores
 * those values, not the values at fade start. Start hides everything at once. fadeIn and fadeOut
 * run the Fade coroutine by name, and a finished fade-out deactivates the GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class lanroLia_FadeControl : MonoBehaviour {

	private bool isFadedIn = false;
	
	

	/// <summary>
	/// Keys are Graphics or materials and values are their target alpha. Only keys whose exact type
	/// is Image, Text or Material are ever written, so other Graphic subclasses keep their alpha.
	/// </summary>
	Dictionary<Object, float> allMaterialsAndFadeValues = new Dictionary<Object, float>();

	public bool IsFadedIn {
		get {
			return isFadedIn;
		}
		set {
			isFadedIn = value;
		}
	}
	
	void Awake(){
		collectAllMaterialsAndFadeValues ();
	}
	
	// Use this for initialization
	void Start () {
		fadeOutInstant();
	}
	
	/// <summary>
	/// isFadedIn stays true until a fade-out finishes, so toggling during a fade-out restarts it
	/// from alpha 1 rather than fading back in.
	/// </summary>
	public void toggleFadeIn(){
		if (isFadedIn){
			fadeOut();
		} else {
			// Coroutines cannot start on an inactive object, so the object is activated first and
			// fadeIn runs 0.05 s later; until then IsFadedIn stays false.
			if(gameObject.activeSelf == false){
				gameObject.SetActive(true);
				Invoke("fadeIn",0.05f);
			} else {
				fadeIn();
			}
		}
	}

	
	void collectAllMaterialsAndFadeValues(){
		Graphic graphicObject = this.GetComponent<Graphic> ();
		if (graphicObject != null) {
            // The child loop below also visits this root transform, so the ContainsKey guards keep
            // Add from throwing on a repeat key.
            if (allMaterialsAndFadeValues.ContainsKey(graphicObject) == false) { 
			    allMaterialsAndFadeValues.Add (graphicObject, graphicObject.color.a);
		     }
        }
		
		Transform[] tra = GetComponentsInChildren<Transform>();
		foreach (Transform current in tra) {
			graphicObject = current.GetComponent<Graphic>();
            if (graphicObject != null)
            {
                if (allMaterialsAndFadeValues.ContainsKey(graphicObject) == false) {
                    allMaterialsAndFadeValues.Add(graphicObject, graphicObject.color.a);
                }
            }
            
        }

        Renderer rendererObject = this.GetComponent<Renderer>();
        if (rendererObject != null)
        {
            if (allMaterialsAndFadeValues.ContainsKey(rendererObject.material) == false) { 
                allMaterialsAndFadeValues.Add(rendererObject.material, rendererObject.material.color.a);
            }
        }

        // A second pass over the same hierarchy, this time for renderers; each renderer's material
        // is stored, not the renderer.
        Transform[] tra2 = GetComponentsInChildren<Transform>();
        foreach (Transform current in tra2)
        {
            rendererObject = current.GetComponent<Renderer>();
            if (rendererObject != null)
            {
                if (allMaterialsAndFadeValues.ContainsKey(rendererObject.material) == false) { 
                    allMaterialsAndFadeValues.Add(rendererObject.material, rendererObject.material.color.a);
                }
            }

        }
    }
	
	/// <summary>
	/// The alpha steps by deltaTime*3 per frame, so a full 0 to 1 fade takes about 1/3 s. On a
	/// fade-out an element is written only once alpha is at or below its stored alpha; a fade-in
	/// raises each element up to its stored alpha and stops it there.
	/// </summary>
	IEnumerator Fade(bool thisIsAFadeIn){
        float fadeSpeed = 3;        
        float alpha = (thisIsAFadeIn) ? 0 : 1;
        float status = (thisIsAFadeIn) ? 1 : -1;


        while ((thisIsAFadeIn && alpha <= 1f) || (!thisIsAFadeIn && alpha >= 0f))
        {
            alpha += Time.deltaTime * fadeSpeed * status;

            foreach (KeyValuePair<Object, float> currentDicEntry in allMaterialsAndFadeValues)
            {
                // Example at 60 fps, a step of 0.05: an Image stored at 0.5 is untouched for about
                // nine frames of a fade-out, then follows alpha down once it reaches 0.5.
                if (alpha <= currentDicEntry.Value || thisIsAFadeIn) {
                    if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Image))
                    {
                        Graphic currentGraphic = (Graphic)currentDicEntry.Key;
                        Color newColor = currentGraphic.color;
                        newColor.a = Mathf.Min(alpha, currentDicEntry.Value);
                        currentGraphic.color = newColor;
                    }
                    if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Text))
                    {
                        Text currentGraphic = (Text)currentDicEntry.Key;
                        Color newColor = currentGraphic.color;
                        newColor.a = Mathf.Min(alpha, currentDicEntry.Value);
                        currentGraphic.color = newColor;
                    }
                    if (currentDicEntry.Key.GetType() == typeof(UnityEngine.Material))
                    {
                        Material currentMaterial = (Material)currentDicEntry.Key;
                        Color newColor = currentMaterial.color;
                        newColor.a = Mathf.Min(alpha, currentDicEntry.Value);
                        currentMaterial.color = newColor;
                    }
                }
            }

            yield return null;
        }

        // Only a fade-out that runs to the end deactivates the object and clears IsFadedIn; a
        // stopped one leaves both as they were.
        if (!thisIsAFadeIn)
        {
            this.gameObject.SetActive(false);
            IsFadedIn = false;
        }
	}
	
	public void fadeIn(){
		// Stopping by name cancels a Fade started by name. The new fade starts over from 0, and a
		// running fade-out can no longer deactivate the object.
		this.StopCoroutine ("Fade");
		this.StartCoroutine ("Fade", true);
		isFadedIn = true;
	}
	
	public void fadeOut(){
		// On an inactive object nothing happens and IsFadedIn does not change.
		if (this.gameObject.activeInHierarchy) {
			this.StopCoroutine ("Fade");
			this.StartCoroutine ("Fade", false);
		}
	}
	
	/// <summary>
	/// Stored alphas are left untouched, so a later fadeIn restores them.
	/// </summary>
	public void fadeOutInstant(){
		isFadedIn = false;
		foreach (KeyValuePair<Object, float> currentDicEntry in allMaterialsAndFadeValues)
		{
			if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Image))
			{
				Graphic currentGraphic = (Graphic)currentDicEntry.Key;
				Color newColor = currentGraphic.color;
				newColor.a = 0;
				currentGraphic.color = newColor;
			}
			if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Text))
			{
				Text currentGraphic = (Text)currentDicEntry.Key;
				Color newColor = currentGraphic.color;
				newColor.a = 0;
				currentGraphic.color = newColor;
			}
			if (currentDicEntry.Key.GetType() == typeof(UnityEngine.Material))
			{
				Material currentMaterial = (Material)currentDicEntry.Key;
				Color newColor = currentMaterial.color;
				newColor.a = 0;
				currentMaterial.color = newColor;
			}
		}
		this.gameObject.SetActive(false);
	}

    //Used in the raycast to check for fade in of 2d ui for click events

    public void updateSingleAlphaValueGraphic(Graphic r)
    {
        // Sets or adds this Graphic's cap to its current alpha, so later fades stop at this new
        // value.
        allMaterialsAndFadeValues[r] = r.color.a;
    }
	
}
