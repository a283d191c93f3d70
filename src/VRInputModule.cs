/*
 * Turns gaze targeting into UI events. The static setter sends pointer exit and enter events as
 * the gazed object changes. Each Process call fills a loading value for selectable targets and
 * shows it on the crosshair. It sends submit when loading reaches 100 on Cardboard, or when a
 * button is pressed. Awake must run before the setter, which reads the stored instance's event
 * system.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VRInputModule : BaseInputModule
{

	private static float loading;
	public static GameObject targetObject = null;

	private static float globalActivateTime = 85f;
	private static float objectSpecificTimeFactor = 1f;


	[SerializeField]
	public Text debugText;

	public bool LoadingIsActive {
		get { return loadingIsActive; }
		set {
			loadingIsActive = value;
		}
	}

	private bool loadingIsActive = true;

	private static VRInputModule _singleton;

	public static void SetTargetObject (GameObject obj, float activateSpeed = 1f)
	{
		// The old target gets its exit event even when obj is null, which clears the gaze.
		if (targetObject != null && targetObject != obj) {
			var pointerData = new PointerEventData(_singleton.eventSystem);
			ExecuteEvents.Execute(targetObject, pointerData, ExecuteEvents.pointerExitHandler);


		}

		if (obj != null) { 
		// Setting the same object again returns early, so its loading is not reset.
		if (obj == targetObject) {
			return;
		}
		objectSpecificTimeFactor = activateSpeed;
		loading = 0f;
		
		var pointerData = new PointerEventData(_singleton.eventSystem);
		pointerData.pointerEnter = obj;
		ExecuteEvents.Execute(obj, pointerData, ExecuteEvents.pointerEnterHandler);
		}
		
		targetObject = obj;
	}

	public lanroLia_VRClickManager vrClickManager;

	void Awake ()
	{
		_singleton = this;
		if(debugText != null)
		{
			debugText.enabled = true;
		}
	}


	public override void Process ()
	{
		SendUpdateEventToSelectedObject ();
		
		if (debugText != null) {
			debugText.text = (targetObject == null) ? "NONE" : targetObject.name;
		}
		
		if (targetObject == null) {
			loading = 0f;
			return;
		}
		
		bool isCardboard = (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard);
		
		//Loading exceeded 100% on Cardboard, or space, Submit or a controller button is pressed 
		if (loading >= 100f &&  isCardboard||  Input.GetMouseButtonDown (0)  && Application.isEditor || Input.GetKeyDown (KeyCode.Space) || Input.GetButtonDown ("Submit") || OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active) || GvrController.ClickButtonUp) { //activate
		// Since && binds tighter than ||, the 100 threshold counts only on Cardboard and the mouse
		// only in the editor. The other inputs submit anywhere.
		var pointerData = GetBaseEventData ();
		pointerData.selectedObject = targetObject;
		ExecuteEvents.Execute (targetObject, pointerData, ExecuteEvents.submitHandler);
		loading = 0f;
		} else if (loadingIsActive && targetObject != null && targetObject.GetComponent<Selectable> () != null) {

			// At 0.02 s per frame and factor 1, this adds 85 × 0.02 = 1.7, reaching 100 after
			// about 1.18 s.
			loading += globalActivateTime * objectSpecificTimeFactor * Time.deltaTime;
			
			if (loading > 100f) {
				loading = 100f;
			}
			
			vrClickManager.setCrosshairLoading (loading);
			
		} else {
			vrClickManager.setCrosshairLoading (0f);
		}
	}
	
	private bool SendUpdateEventToSelectedObject ()
	{
		if (eventSystem.currentSelectedGameObject == null)
			return false;
		
		var data = GetBaseEventData ();
		ExecuteEvents.Execute (eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
		return data.used;
	}


	/// <summary>
	/// Ignores pointerId and reports true whenever any gaze target is set.
	/// </summary>
	public bool IsPointerOverEventSystemObject (int pointerId)
	{
		//If Gaze
		if (targetObject != null) {
			return true;
		}
		return false;
	}

}
