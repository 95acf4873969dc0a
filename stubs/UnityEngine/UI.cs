// Stand-in for Unity's UI: UnityEngine.Events (UnityEvent, UnityAction), the Canvas/CanvasGroup
// components and UnityEngine.UI (Graphic, Text, Image, RawImage, Selectable, Button, Slider,
// InputField). Nothing is drawn; the components hold their values, the events call their
// listeners, and InputField keeps track of the focused field for typed text.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		// Runtime listeners; Instantiate does not copy them, as in Unity.
		[NonSerialized] List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			if (m_Listeners == null) m_Listeners = new List<UnityAction>();
			m_Listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			if (m_Listeners != null) m_Listeners.Remove(call);
		}

		public void Invoke()
		{
			if (m_Listeners == null) return;
			foreach (UnityAction call in m_Listeners.ToArray())
				call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			if (m_Listeners == null) m_Listeners = new List<UnityAction<T0>>();
			m_Listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			if (m_Listeners != null) m_Listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			if (m_Listeners == null) return;
			foreach (UnityAction<T0> call in m_Listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		// Layout is not computed here, so there is nothing to bring up to date.
		public static void ForceUpdateCanvases()
		{
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		// The material UI graphics use when none is set, shared as Unity's default UI material is.
		static Material s_DefaultGraphicMaterial;

		Material m_Material;

		public Color color = Color.white;

		public Material material
		{
			get
			{
				if (m_Material != null) return m_Material;
				if (s_DefaultGraphicMaterial == null)
					s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
				return s_DefaultGraphicMaterial;
			}
			set { m_Material = value; }
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		// Unity's default colours.
		public ColorBlock colors = new ColorBlock
		{
			normalColor = new Color(1f, 1f, 1f, 1f),
			highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
			pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f)
		};
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// The host's "click BUTTON" invokes this, as a UI click does.
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		// Setting a new value calls onValueChanged, as in Unity.
		public float value
		{
			get { return m_Value; }
			set
			{
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		// The field that has the keyboard focus; the host's "type TEXT" writes into it.
		internal static InputField focused;

		public string text = "";


		public void Select()
		{
			ActivateInputField();
		}

		public void ActivateInputField()
		{
			focused = this;
		}

		public void DeactivateInputField()
		{
			if ((object)focused == this) focused = null;
		}

		void OnDisable()
		{
			DeactivateInputField();
		}
	}
}
