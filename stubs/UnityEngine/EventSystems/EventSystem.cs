// Stand-in for the Unity engine's EventSystem (headless): UI raycasts, plus the host-facing Click and Type that deliver a touch or typed text as the input module would.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		// The first enabled event system that still exists.
		public static EventSystem current
		{
			get
			{
				s_EventSystems.RemoveAll(e => e == null);
				return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		// Every enabled canvas acts as if it had a graphic raycaster: the graphics under the point, topmost first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			PlaceCanvases();
			var hits = new List<KeyValuePair<RaycastResult, List<int>>>();
			foreach (Object found in Object.FindObjectsOfType(typeof(Graphic)))
			{
				var graphic = (Graphic)found;
				if (!graphic.raycastTarget || !graphic.IsActive())
					continue;
				Canvas canvas = graphic.canvas;
				if (canvas == null || !canvas.enabled)
					continue;
				Camera eventCamera = EventCamera(canvas);
				Vector2 local;
				if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(graphic.rectTransform, eventData.position, eventCamera, out local)
					|| !graphic.rectTransform.rect.Contains(local)
					|| !graphic.Raycast(eventData.position, eventCamera))
					continue;
				var result = new RaycastResult();
				result.gameObject = graphic.gameObject;
				result.screenPosition = eventData.position;
				result.sortingOrder = canvas.sortingOrder;
				hits.Add(new KeyValuePair<RaycastResult, List<int>>(result, HierarchyPath(graphic.transform)));
			}
			// Higher sorting order first, then what is drawn later (further down the hierarchy) first.
			hits.Sort((a, b) => {
				if (a.Key.sortingOrder != b.Key.sortingOrder)
					return b.Key.sortingOrder.CompareTo(a.Key.sortingOrder);
				return ComparePaths(b.Value, a.Value);
			});
			for (int i = 0; i < hits.Count; i++)
			{
				RaycastResult result = hits[i].Key;
				result.depth = hits.Count - 1 - i;
				raycastResults.Add(result);
			}
		}

		// A press and release on the target at its screen position: enter, down, up, click and exit each go to the
		// first object from the target up its parents that handles them. Returns whether anything handled one.
		public static bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy || !Reachable(target))
				return false;
			PlaceCanvases();
			Vector2 position = ScreenPosition(target);
			var data = new PointerEventData(current);
			data.position = position;
			data.pressPosition = position;
			data.button = PointerEventData.InputButton.Left;
			data.clickCount = 1;
			var hit = new RaycastResult();
			hit.gameObject = target;
			hit.screenPosition = position;
			data.pointerCurrentRaycast = hit;

			data.pointerEnter = ExecuteHierarchy<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
			data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			GameObject up = ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(data));
			GameObject click = ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(data));
			GameObject exit = ExecuteHierarchy<IPointerExitHandler>(target, h => h.OnPointerExit(data));
			return data.pointerEnter != null || data.pointerPress != null || up != null || click != null || exit != null;
		}

		// Text typed into the field (focusing it as a touch would), one character at a time, then submitted.
		public static bool Type(InputField field, string text)
		{
			if (field == null || !field.IsActive())
				return false;
			field.ActivateInputField();
			if (!field.isFocused)
				return false;
			string typed = string.Empty;
			foreach (char c in text)
			{
				typed += c;
				field.text = typed;
			}
			field.DeactivateInputField();
			return true;
		}

		// Screen-space overlay canvases have no event camera; the others use their camera, or the main one.
		internal static Camera EventCamera(Canvas canvas)
		{
			if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == null))
				return null;
			return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
		}

		static void PlaceCanvases()
		{
			foreach (Object canvas in Object.FindObjectsOfType(typeof(Canvas)))
				((Canvas)canvas).PlaceOnScreen();
		}

		static Vector2 ScreenPosition(GameObject target)
		{
			Transform transform = target.transform;
			var rectTransform = transform as RectTransform;
			Vector3 world = rectTransform != null ? rectTransform.TransformPoint(rectTransform.rect.center) : transform.position;
			Canvas canvas = transform.GetComponentInParent<Canvas>();
			Camera camera = canvas != null ? EventCamera(canvas) : Camera.main;
			return camera != null ? (Vector2)camera.WorldToScreenPoint(world) : (Vector2)world;
		}

		// A touch cannot reach what is not drawn (its canvas disabled) or sits under a group that blocks raycasts.
		static bool Reachable(GameObject target)
		{
			Canvas canvas = target.transform.GetComponentInParent<Canvas>();
			if (canvas != null && !canvas.enabled)
				return false;
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.blocksRaycasts)
					return false;
			}
			return true;
		}

		// As the engine's ExecuteEvents.ExecuteHierarchy: the first object up the chain with an enabled handler gets
		// the event on all its handlers; a handler's exception is logged and the others still run.
		static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> send) where T : class, IEventSystemHandler
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				bool handled = false;
				foreach (Component component in t.GetComponents<Component>())
				{
					var handler = component as T;
					if (handler == null)
						continue;
					var behaviour = component as Behaviour;
					if (behaviour != null && !behaviour.isActiveAndEnabled)
						continue;
					handled = true;
					try
					{
						send(handler);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				if (handled)
					return t.gameObject;
			}
			return null;
		}

		static List<int> HierarchyPath(Transform transform)
		{
			var path = new List<int>();
			for (Transform t = transform; t.parent != null; t = t.parent)
				path.Insert(0, SiblingIndex(t));
			return path;
		}

		static int SiblingIndex(Transform transform)
		{
			int index = 0;
			foreach (Transform child in transform.parent)
			{
				if (child == transform)
					return index;
				index++;
			}
			return index;
		}

		static int ComparePaths(List<int> a, List<int> b)
		{
			for (int i = 0; i < a.Count && i < b.Count; i++)
			{
				if (a[i] != b[i])
					return a[i].CompareTo(b[i]);
			}
			return a.Count.CompareTo(b.Count);
		}
	}
}
