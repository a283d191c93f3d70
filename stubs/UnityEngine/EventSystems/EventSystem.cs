// Stand-in for the Unity engine: UIBehaviour, EventSystem and the input modules (UnityEngine.EventSystems).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		/// <summary>The most recently enabled EventSystem that still exists.</summary>
		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[systems.Count - 1] : null;
			}
			set
			{
				systems.Remove(value);
				if (value != null)
					systems.Add(value);
			}
		}

		public GameObject currentSelectedGameObject { get; private set; }

		/// <summary>Moves the selection, sending deselect to the old object and select to the new one.</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject)
				return;
			var data = new BaseEventData(this);
			ExecuteEvents.Execute(currentSelectedGameObject, data, ExecuteEvents.deselectHandler);
			currentSelectedGameObject = selected;
			ExecuteEvents.Execute(selected, data, ExecuteEvents.selectHandler);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			current = this;
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		/// <summary>Runs the first active and enabled input module on this GameObject.</summary>
		protected virtual void Update()
		{
			if (current != this)
				return;
			foreach (var module in GetComponents<BaseInputModule>())
			{
				if (module.IsActive())
				{
					module.Process();
					return;
				}
			}
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem => GetComponent<EventSystem>();

		public abstract void Process();

		protected virtual BaseEventData GetBaseEventData()
		{
			return new BaseEventData(eventSystem);
		}
	}

	/// <summary>Keyboard/controller input: Submit goes to the selected object, which also gets its update each frame.</summary>
	public class StandaloneInputModule : BaseInputModule
	{
		public override void Process()
		{
			GameObject selected = eventSystem.currentSelectedGameObject;
			if (selected == null)
				return;
			var data = GetBaseEventData();
			ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
			if (!data.used && Input.GetButtonDown("Submit"))
				ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
		}
	}
}
