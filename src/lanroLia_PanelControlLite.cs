/*
 * Shows and hides a panel with the same alpha fade as a fade control, and also places it in front
 * of a camera-forward object when it fades in; it can keep it facing that object. Awake records
 * every Image, Text and material alpha and hides the panel at once. It then collects all child
 * colliders, including inactive ones, and finds the camera-forward object that fadeIn and
 * rotateObjectToCamera require. A fade can also switch the panel's colliders and, in Daydream
 * mode, the controller pointer. After a fade-out in Oculus mode it forces the click manager's
 * crosshair to fade out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class lanroLia_PanelControlLite : MonoBehaviour 
{
    private bool isFadedIn = false;

	/// <summary>
	/// Found once in Awake; fadeIn and rotateObjectToCamera dereference it, so a scene without one
	/// makes them throw.
	/// </summary>
	private lanroLia_CameraForwardCardboard cameraForwardCardboad;
	

	[Tooltip("Display Panel right in front of user")]
	public bool alwaysLookAtTheCamera = false;
	[Tooltip("You can Look at a seperate Object and keep the PanelLite for the intern rotation by allocating a Transform there")]
	public Transform useThisTransformForLookAt = null;

	/// <summary>
	/// With these defaults, fadeIn puts the panel 4 units along the camera's forward and 3 units
	/// down along the panel's own up axis.
	/// </summary>
	public float customDistance = 4f;
	public float customHeight = -3f;


	private Collider[] allColliders;
	[Tooltip("Only needed for fade out behaviour go through all collider parent option")]
	public bool enableAndDisableColliderInCaseOfFadeCrosshairProblem = false;
	public lanroLia_VRClickManager vrClickManager;

	public GameObject GvrControllerPointer = null;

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
		// Hides and deactivates the panel right away; the true argument below still collects
		// colliders on the now inactive children.
		fadeOutInstant ();

		allColliders = GetComponentsInChildren<Collider> (true);
		cameraForwardCardboad = FindObjectOfType<lanroLia_CameraForwardCardboard> ();
	}

	void Update(){
		// Faces the camera each frame only while faded in. IsFadedIn stays true during a fade-out,
		// so turning continues until the fade ends.
		if (isFadedIn == true && alwaysLookAtTheCamera == true) {
			rotateObjectToCamera ();
		}
	}

	
	void collectAllMaterialsAndFadeValues(){
		Graphic graphicObject = this.GetComponent<Graphic> ();
		if (graphicObject != null) {
			// The root's own Graphic or Renderer is also returned by GetComponentsInChildren; the
			// loops below store it again under the same key.
			allMaterialsAndFadeValues.Add (graphicObject, graphicObject.color.a);
		}
		
		Transform[] tra = GetComponentsInChildren<Transform>();
		foreach (Transform current in tra) {
			graphicObject = current.GetComponent<Graphic>();
			if (graphicObject != null){
				// The indexer replaces the root's entry instead of throwing as Add would.
				allMaterialsAndFadeValues[graphicObject] = graphicObject.color.a;
			}
		}

        Renderer rendererObject = this.GetComponent<Renderer>();
        if (rendererObject != null)
        {
            allMaterialsAndFadeValues.Add(rendererObject.material, rendererObject.material.color.a);
        }

        Transform[] tra2 = GetComponentsInChildren<Transform>();
        foreach (Transform current in tra2)
        {
            rendererObject = current.GetComponent<Renderer>();
            if (rendererObject != null)
            {
                allMaterialsAndFadeValues[rendererObject.material] = rendererObject.material.color.a;
            }
        }
    }
	
	IEnumerator Fade(bool thisIsAFadeIn){
		float fadeSpeed = 3;		
		float alpha = (thisIsAFadeIn) ? 0 : 1;
		float status = (thisIsAFadeIn) ? 1 : -1;	

		if (enableAndDisableColliderInCaseOfFadeCrosshairProblem == true) {
			foreach (Collider current in allColliders){
				current.enabled = thisIsAFadeIn;			
			}
		}

		// The Daydream pointer is shown on fade-in and hidden as soon as a fade-out starts.
		if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream){
			if (GvrControllerPointer != null){
				GvrControllerPointer.SetActive(thisIsAFadeIn);
			}
		}

		// With a step of deltaTime*3, a full fade lasts about 1/3 s. On a fade-out an element
		// changes once alpha is below its stored alpha; a fade-in stops each at its stored alpha.
		while ((thisIsAFadeIn && alpha <= 1f)  || (!thisIsAFadeIn && alpha >= 0f))
		{
			alpha += Time.deltaTime * fadeSpeed * status;		

			foreach (KeyValuePair<Object, float> currentDicEntry in allMaterialsAndFadeValues){
				if (alpha <= currentDicEntry.Value || thisIsAFadeIn){
					if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Image)){
						Graphic currentGraphic = (Graphic)currentDicEntry.Key;
						Color newColor = currentGraphic.color;
						newColor.a = Mathf.Min(alpha, currentDicEntry.Value);
						currentGraphic.color = newColor;
					}
					if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Text)){
						Text currentGraphic = (Text)currentDicEntry.Key;
						Color newColor = currentGraphic.color;
						newColor.a = Mathf.Min(alpha, currentDicEntry.Value);
						currentGraphic.color = newColor;
					}
					if (currentDicEntry.Key.GetType() == typeof(UnityEngine.Material)){
						Material currentMaterial = (Material)currentDicEntry.Key;
						Color newColor = currentMaterial.color;
						newColor.a = Mathf.Min(alpha, currentDicEntry.Value);
						currentMaterial.color = newColor;
					}		
				}
			}

			yield return null;
		}

		// The Oculus crosshair is forced out only after a fade-out runs to completion.
		if (!thisIsAFadeIn){
			this.gameObject.SetActive(false);
			IsFadedIn = false;
			if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus){
				if (vrClickManager != null){
					vrClickManager.ForceFadeOutCrosshair();
				}
			}
		}

	}

	public void fadeIn(){
		this.gameObject.SetActive (true);

		transform.position = Vector3.zero;
		// Resetting local rotation first makes transform.up in the next line the parent's up, not
		// whatever tilt the last LookAt left.
		transform.localRotation = Quaternion.identity;
		// Example with defaults: a camera at (0,1,0) looking along +Z, with an unrotated parent,
		// gives (0,-2,4).
		transform.position = cameraForwardCardboad.transform.position + (cameraForwardCardboad.transform.forward * customDistance) + (transform.up*customHeight);
		rotateObjectToCamera ();

		this.StopCoroutine ("Fade");
		this.StartCoroutine ("Fade", true);
		IsFadedIn = true;
	}

	/// <summary>
	/// LookAt aims +Z at the camera object, and the 180° turn about local Y makes +Z point away
	/// from it. With useThisTransformForLookAt set, only that transform turns.
	/// </summary>
	public void rotateObjectToCamera(){
		Transform objectWhichShouldBeRotated = this.transform;
		if (useThisTransformForLookAt != null) {
			objectWhichShouldBeRotated = useThisTransformForLookAt;
		}
		objectWhichShouldBeRotated.LookAt( cameraForwardCardboad.transform );
		objectWhichShouldBeRotated.Rotate (new Vector3 (0, 180, 0), Space.Self);
	}

	public void fadeOut(){
		// On an inactive panel nothing happens and IsFadedIn keeps its value.
		if (this.gameObject.activeInHierarchy) {
			this.StopCoroutine ("Fade");
			this.StartCoroutine ("Fade", false);
		}
	}

	/// <summary>
	/// Unlike Fade, this touches neither the colliders, the Daydream pointer nor the crosshair.
	/// </summary>
	public void fadeOutInstant(){
		isFadedIn = false;
		foreach (KeyValuePair<Object, float> currentDicEntry in allMaterialsAndFadeValues){
			if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Image)){
				Graphic currentGraphic = (Graphic)currentDicEntry.Key;
				Color newColor = currentGraphic.color;
				newColor.a = 0;
				currentGraphic.color = newColor;
			}
			if (currentDicEntry.Key.GetType() == typeof(UnityEngine.UI.Text)){
				Text currentGraphic = (Text)currentDicEntry.Key;
				Color newColor = currentGraphic.color;
				newColor.a = 0;
				currentGraphic.color = newColor;
			}
			if (currentDicEntry.Key.GetType() == typeof(UnityEngine.Material)){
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
        // Sets or adds this Graphic's cap to its current alpha, so later fades stop there.
        allMaterialsAndFadeValues[r] = r.color.a;
    }
}
