using UnityEngine;

/// <summary>
/// Base for buttons that react to the gaze crosshair. lanroLia_VRClickManager calls these on the
/// object under the crosshair (or its nearest parent with such a component).
/// </summary>
public abstract class lanroLia_iCustomButtonEvents : MonoBehaviour {

	/// <summary>The crosshair entered this object.</summary>
	public virtual void OnCrosshairFadeIn(){
	}

	/// <summary>The crosshair left this object.</summary>
	public virtual void OnCrosshairFadeOut(){
	}

	/// <summary>Every frame the ray hits this object.</summary>
	public virtual void OnRaycastStay(){
	}

	/// <summary>Every frame the shown crosshair rests on this object.</summary>
	public virtual void OnCrosshairStay(){
	}
}
