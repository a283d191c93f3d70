// Stand-in for the Unity engine: Graphic, MaskableGraphic and Image (UnityEngine.UI).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		/// <summary>
		/// Setting color here only stores it, unlike Unity, which also marks the graphic for
		/// redrawing.
		/// </summary>
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
}
