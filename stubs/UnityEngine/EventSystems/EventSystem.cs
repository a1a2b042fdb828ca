// Stand-in for the Unity engine's EventSystem (headless): UI raycasts, plus the host-facing Click and Type that deliver a touch or typed text as the input module would.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		// Every enabled canvas acts as if it had a graphic raycaster: the graphics under the point, topmost first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			PlaceCanvases();
			var hits = new List<KeyValuePair<GameObject, List<int>>>();
			foreach (Object found in Object.FindObjectsOfType(typeof(Graphic)))
			{
				var graphic = (Graphic)found;
				if (!graphic.IsActive())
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
				hits.Add(new KeyValuePair<GameObject, List<int>>(graphic.gameObject, HierarchyPath(graphic.transform)));
			}
			// What is drawn later (further down the hierarchy) first.
			hits.Sort((a, b) => ComparePaths(b.Value, a.Value));
			foreach (KeyValuePair<GameObject, List<int>> hit in hits)
				raycastResults.Add(new RaycastResult { gameObject = hit.Key });
		}

		// A press and release on the target at its screen position: enter, down, up, click and exit each go to the
		// first object from the target up its parents that handles them. Returns whether anything handled one.
		public static bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy || !Reachable(target))
				return false;
			PlaceCanvases();
			var data = new PointerEventData(null);
			data.position = ScreenPosition(target);
			bool handled = ExecuteHierarchy<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
			handled |= ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			handled |= ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(data));
			handled |= ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(data));
			handled |= ExecuteHierarchy<IPointerExitHandler>(target, h => h.OnPointerExit(data));
			return handled;
		}

		// Text typed into the field (focusing it as a touch would), then submitted.
		public static bool Type(InputField field, string text)
		{
			if (field == null || !field.IsActive())
				return false;
			field.ActivateInputField();
			if (!field.isFocused)
				return false;
			field.text = text;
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

		// A touch cannot reach what is not drawn (its canvas disabled).
		static bool Reachable(GameObject target)
		{
			Canvas canvas = target.transform.GetComponentInParent<Canvas>();
			return canvas == null || canvas.enabled;
		}

		// As the engine's ExecuteEvents.ExecuteHierarchy: the first object up the chain with an enabled handler gets
		// the event on all its handlers; a handler's exception is logged and the others still run.
		static bool ExecuteHierarchy<T>(GameObject target, Action<T> send) where T : class, IEventSystemHandler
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
					return true;
			}
			return false;
		}

		static List<int> HierarchyPath(Transform transform)
		{
			var path = new List<int>();
			for (Transform t = transform; t.parent != null; t = t.parent)
				path.Insert(0, t.parent.children.IndexOf(t));
			return path;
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
