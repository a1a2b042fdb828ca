// Stand-in for the Unity engine's selectable UI controls (headless): Selectable, Button, Toggle, Slider, Dropdown and InputField with their values and events; clicks arrive as pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		// Interactable itself and not inside an enabled canvas group that forbids interaction.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.interactable)
						return false;
				}
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField] bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class Slider : Selectable, IPointerDownHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		// A new limit re-clamps the value (which reports a change, as setting it does).
		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }

		public virtual float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// A press sets the value where it lands, left to right along the slider (headless, the slider's own rect
		// stands for its fill area).
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			var rect = transform as RectTransform;
			Canvas canvas = GetComponentInParent<Canvas>();
			Vector2 local;
			if (!IsActive() || !IsInteractable() || rect == null || rect.rect.width <= 0f
				|| !RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, canvas != null ? EventSystem.EventCamera(canvas) : null, out local))
				return;
			value = Mathf.Lerp(m_MinValue, m_MaxValue, Mathf.Clamp01((local.x - rect.rect.xMin) / rect.rect.width));
		}

		void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			m_OnValueChanged.Invoke(newValue);
		}
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;

			public OptionData(string text)
			{
				m_Text = text;
			}

			public string text { get { return m_Text; } }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// Clamped to the options; ignored while there are none or when it does not change.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		GameObject m_List;

		// A click opens the list: a toggle per option, named as the engine names its items ("Item 0: text");
		// choosing one sets the value and closes the list.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			Show();
		}

		public void Show()
		{
			if (m_List != null)
				return;
			m_List = new GameObject("Dropdown List");
			m_List.transform.SetParent(transform, false);
			for (int i = 0; i < m_Options.Count; i++)
			{
				int index = i;
				Toggle item = new GameObject("Item " + i + ": " + m_Options[i].text).AddComponent<Toggle>();
				item.transform.SetParent(m_List.transform, false);
				item.isOn = i == m_Value;
				item.onValueChanged.AddListener(on => { value = index; Hide(); });
			}
		}

		public void Hide()
		{
			if (m_List != null)
				Destroy(m_List);
			m_List = null;
		}
	}

	public class InputField : Selectable, IPointerDownHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		// Like the event system's single selection: focusing a field ends the edit of the one focused before.
		static InputField s_Focused;

		[SerializeField] string m_Text = string.Empty;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public bool isFocused
		{
			get { return s_Focused == this; }
		}

		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable() || isFocused)
				return;
			if (s_Focused != null)
				s_Focused.DeactivateInputField();
			s_Focused = this;
		}

		// Ends the edit: the text is submitted through onEndEdit.
		public void DeactivateInputField()
		{
			if (!isFocused)
				return;
			s_Focused = null;
			m_OnEndEdit.Invoke(m_Text);
		}

		// A press on the field focuses it.
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			ActivateInputField();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}
	}
}
