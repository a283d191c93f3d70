using UnityEngine;

public class lanroLia_CameraForwardCardboard : MonoBehaviour {
	
	[SerializeField]
	private Transform UsedCamera;
	
	// Use this for initialization
	void Start () {
	}
	
	
	
	// Update is called once per frame
	void Update () {
		
		Quaternion tempRotation = transform.localRotation;
		
		// Only yaw follows the camera's world heading. Local pitch and roll are kept.
		tempRotation.eulerAngles = new Vector3 (tempRotation.eulerAngles.x, UsedCamera.rotation.eulerAngles.y, tempRotation.eulerAngles.z);
		
		transform.localRotation = tempRotation;
	}
}
