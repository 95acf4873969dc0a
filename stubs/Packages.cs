// Stand-in for the Unity packages and store assets the scripts call: TextMesh Pro (TMPro), Lean
// Touch (Lean), Cinemachine, SFLight/SFPolygon (soft 2D shadows), RapidBlurEffect, and the
// namespaces the scripts name in `using` without calling anything from them (CI.QuickSave and
// some UnityEngine modules). Lean Touch turns the mouse state into one finger and raises its
// events; the others hold the values set on them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Top = 258,
		TopRight = 260
	}

	// A 3D text; its MeshRenderer takes the sorting layer and order.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
		public float fontSize = 36;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
	}
}

namespace Lean
{
	// One finger (here the mouse's left button).
	public class LeanFinger
	{
		public int Index;
		public Vector2 StartScreenPosition;
		public Vector2 ScreenPosition;

		// No UI raycast is made, so a finger is never over the GUI.
		public bool IsOverGui { get { return false; } }

		internal float startTime;
		internal float movedDistance;
		internal bool up;
	}

	// Polls the mouse each frame and raises the finger events: down on press, drag on each held
	// frame the finger moved, up on release, then tap when it was held less than TapThreshold
	// seconds (unscaled) and moved less than TapMoveThreshold pixels in all.
	public class LeanTouch : MonoBehaviour
	{
		const float TapThreshold = 0.2f;
		const float TapMoveThreshold = 5f;

		// The LeanTouch that polls; a second one in the scene stays idle.
		static LeanTouch s_Active;

		// The fingers touching the screen. A released finger stays for the frame of its release.
		public static List<LeanFinger> Fingers = new List<LeanFinger>();

		public static event Action<LeanFinger> OnFingerDown;
		public static event Action<LeanFinger> OnFingerUp;
		public static event Action<LeanFinger> OnFingerTap;
		public static event Action<LeanFinger> OnFingerDrag;

		void OnEnable()
		{
			if (s_Active == null) s_Active = this;
		}

		void OnDisable()
		{
			if ((object)s_Active == this) s_Active = null;
		}

		void Update()
		{
			if (s_Active == null) s_Active = this;
			if (s_Active != this) return;

			Fingers.RemoveAll(f => f.up);

			bool held = Input.GetMouseButton(0);
			Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			LeanFinger finger = Fingers.Count > 0 ? Fingers[0] : null;

			if (held)
			{
				if (finger == null)
				{
					finger = new LeanFinger
					{
						Index = 0,
						StartScreenPosition = position,
						ScreenPosition = position,
						startTime = Time.unscaledTime
					};
					Fingers.Add(finger);
					if (OnFingerDown != null) OnFingerDown(finger);
				}
				else if (position != finger.ScreenPosition)
				{
					finger.movedDistance += (position - finger.ScreenPosition).magnitude;
					finger.ScreenPosition = position;
					if (OnFingerDrag != null) OnFingerDrag(finger);
				}
			}
			else if (finger != null)
			{
				finger.up = true;
				if (OnFingerUp != null) OnFingerUp(finger);
				if (Time.unscaledTime - finger.startTime < TapThreshold && finger.movedDistance < TapMoveThreshold)
				{
					if (OnFingerTap != null) OnFingerTap(finger);
				}
			}
		}
	}
}

namespace Cinemachine
{
	public class CinemachineVirtualCamera : MonoBehaviour
	{
		public Transform Follow;
		public Transform LookAt;
	}

	public class CinemachineCameraOffset : MonoBehaviour
	{
		public Vector3 m_Offset;
	}
}

// SFLight / SFPolygon: soft 2D lights and their shadow-casting polygons.
public class SFLight : MonoBehaviour
{
	public Color color = Color.white;
	public float intensity = 1;
	public Texture2D cookieTexture;
}

public class SFPolygon : MonoBehaviour
{
}

// A camera blur effect shown behind the editor's menus.
public class RapidBlurEffect : MonoBehaviour
{
}

// Namespaces the scripts name in `using` without calling anything from them. C# needs a type in
// a namespace before `using` may name it.
namespace CI.QuickSave
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Networking
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.EventSystems
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Audio
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.U2D
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Playables
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Assertions.Must
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.SocialPlatforms
{
	internal static class NamespaceAnchor { }
}
