// Stand-in for the Unity engine: Selectable, Button, HorizontalLayoutGroup and LayoutRebuilder (UnityEngine.UI).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		Graphic target;

		public bool interactable { get; set; } = true;

		/// <summary>The Graphic that shows the state; the Graphic on the same object unless set (as the editor does).</summary>
		public Graphic targetGraphic
		{
			get { return target != null ? target : (target = GetComponent<Graphic>()); }
			set { target = value; }
		}

		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

		public virtual bool IsInteractable() => interactable;
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		void Press()
		{
			if (IsActive() && IsInteractable())
				onClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData == null || eventData.button == PointerEventData.InputButton.Left)
				Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	/// <summary>Places its active children side by side from the left, each as wide as its sizeDelta.x.</summary>
	public class HorizontalLayoutGroup : UIBehaviour
	{
		public float spacing { get; set; }

		public void SetLayoutHorizontal()
		{
			float x = 0f;
			for (int i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i) as RectTransform;
				if (child == null || !child.gameObject.activeSelf)
					continue;
				child.anchoredPosition = new Vector2(x + child.sizeDelta.x / 2f, child.anchoredPosition.y);
				x += child.sizeDelta.x + spacing;
			}
		}
	}

	public static class LayoutRebuilder
	{
		/// <summary>Lays out the layout group on rect at once.</summary>
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			var group = rect != null ? rect.GetComponent<HorizontalLayoutGroup>() : null;
			if (group != null)
				group.SetLayoutHorizontal();
		}
	}
}
