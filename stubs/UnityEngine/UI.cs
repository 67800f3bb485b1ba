// A stand-in for Unity's UI, events and EventSystems, which can't run here: only what the scripts in
// src/Assets/Scripts call.
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class InputField : MonoBehaviour
	{
		// the field that has the keyboard, one at a time, as the event system holds it.
		public static InputField focused;
		public string text = string.Empty;
		public bool isFocused => focused == this && gameObject.activeInHierarchy;
		public void ActivateInputField() => focused = this;
		public void Select() => focused = this;
	}

	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
		public ColorBlock colors = new ColorBlock { normalColor = Color.white };

		// the listeners that code added are not copied with the object.
		internal override Component Copy()
		{
			Button copy = (Button)base.Copy();
			copy.onClick = new UnityEvent();
			return copy;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public class PointerEventData { }
}
