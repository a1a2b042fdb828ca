// Stand-in for the Unity engine's Camera, Gizmos, GL and Graphics (headless): real projection maths, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_NearClip = 0.3f;
		[SerializeField] float m_FarClip = 1000f;
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] Color m_BackgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] float m_Depth;
		[SerializeField] RenderTexture m_TargetTexture;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		float m_Aspect = -1f;

		// The first enabled camera, on an active object tagged "MainCamera", in creation order.
		public static Camera main
		{
			get
			{
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
				{
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClip; } set { m_NearClip = value; } }
		public float farClipPlane { get { return m_FarClip; } set { m_FarClip = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		// The viewport rect in pixels of the target texture, or of the screen.
		public Rect pixelRect
		{
			get
			{
				float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
				return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		// Width over height of pixelRect unless set; ResetAspect returns to that.
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
				{
					return m_Aspect;
				}
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_Aspect = value; }
		}

		public void ResetAspect()
		{
			m_Aspect = -1f;
		}

		// Nothing is drawn: a render leaves the target cleared to the background colour.
		public void Render()
		{
			if (m_TargetTexture != null)
			{
				m_TargetTexture.Clear(m_BackgroundColor);
			}
		}

		// Half the view's width and height at distance 1 in front of the camera (orthographic: the half sizes).
		Vector2 HalfExtent()
		{
			float h = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		// x and y from 0 to 1 across the camera's view, z the distance in front of the camera along its forward axis.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent();
			float scale = m_Orthographic ? 1f : local.z;
			return new Vector3(local.x / (scale * half.x) * 0.5f + 0.5f, local.y / (scale * half.y) * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent();
			float scale = m_Orthographic ? 1f : position.z;
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x * scale, (position.y * 2f - 1f) * half.y * scale, position.z);
			return transform.position + transform.rotation * local;
		}

		// Pixels from the bottom left of the screen; z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		// From the near plane, away from the camera (orthographic: along its forward axis).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClip));
			Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		public const int TRIANGLES = 4;
		public const int QUADS = 7;

		static readonly Stack<Matrix4x4> saved = new Stack<Matrix4x4>();

		public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
		public static void PushMatrix()
		{
			saved.Push(modelview);
		}

		public static void PopMatrix()
		{
			modelview = saved.Pop();
		}

		public static void LoadOrtho()
		{
			modelview = Matrix4x4.identity;
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}
}
