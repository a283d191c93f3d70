using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The gaze: while the VRInputModule is active, casts a ray each frame from the active camera
/// (Camera.main, else the enabled one), hands the object hit to VRInputModule.SetTargetObject,
/// fades the crosshair in on an object and out elsewhere, and calls the
/// lanroLia_iCustomButtonEvents of the object under it.
/// </summary>
public class lanroLia_VRClickManager : MonoBehaviour {

	[Tooltip("Crosshair image, its fillAmount shows the gaze loading")]
	public Image crosshair;
	public float maxDistance = 100f;
	[Tooltip("Crosshair alpha change per second")]
	public float fadeSpeed = 4f;

	private GameObject currentObject;
	private lanroLia_iCustomButtonEvents currentEvents;
	// Forced out objects stay ignored until the gaze leaves them.
	private GameObject ignoredObject;
	private float alpha = 0f;

	void Start(){
		setCrosshairLoading (0f);
		applyAlpha ();
	}

	void Update(){
		GameObject hitObject = null;
		VRInputModule module = EventSystem.current != null ? EventSystem.current.GetComponent<VRInputModule> () : null;
		Camera cam = Camera.main;
		if (cam == null && Camera.allCameras.Length > 0) {
			cam = Camera.allCameras [0];
		}
		RaycastHit hit;
		if (module != null && module.isActiveAndEnabled && cam != null
			&& Physics.Raycast (new Ray (cam.transform.position, cam.transform.forward), out hit, maxDistance)) {
			hitObject = hit.collider.gameObject;
		}

		if (hitObject != null && hitObject == ignoredObject) {
			hitObject = null;
		} else {
			ignoredObject = null;
		}
		setTarget (hitObject);

		alpha = Mathf.Clamp01 (alpha + (currentObject != null ? fadeSpeed : -fadeSpeed) * Time.deltaTime);
		applyAlpha ();

		if (currentEvents != null) {
			currentEvents.OnRaycastStay ();
			if (alpha > 0f) {
				currentEvents.OnCrosshairStay ();
			}
		}
	}

	void setTarget(GameObject obj){
		lanroLia_iCustomButtonEvents events = (obj != null) ? obj.GetComponentInParent<lanroLia_iCustomButtonEvents> () : null;
		if (events != currentEvents) {
			if (currentEvents != null) {
				currentEvents.OnCrosshairFadeOut ();
			}
			if (events != null) {
				events.OnCrosshairFadeIn ();
			}
			currentEvents = events;
		}
		if (obj != currentObject) {
			VRInputModule.SetTargetObject (obj);
			currentObject = obj;
		}
	}

	void applyAlpha(){
		Color c = crosshair.color;
		c.a = alpha;
		crosshair.color = c;
	}

	/// <param name="loading">0 (empty) to 100 (full).</param>
	public void setCrosshairLoading(float loading){
		crosshair.fillAmount = Mathf.Clamp01 (loading / 100f);
	}

	/// <summary>Drops the current target and fades the crosshair out.</summary>
	public void ForceFadeOutCrosshair(){
		ignoredObject = currentObject;
		setTarget (null);
		setCrosshairLoading (0f);
	}

	public void fadeOutCrosshairInstant(){
		ForceFadeOutCrosshair ();
		alpha = 0f;
		applyAlpha ();
	}
}
