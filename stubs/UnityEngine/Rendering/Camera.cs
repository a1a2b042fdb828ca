// Stand-in for the Unity engine's Camera, Gizmos, GL and Graphics (headless): real projection maths, nothing drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;
		// The engine's default near plane.
		const float NearClip = 0.3f;
		[SerializeField] Color m_BackgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] RenderTexture m_TargetTexture;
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
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		// The whole target texture, or the whole screen, in pixels.
		public Rect pixelRect
		{
			get
			{
				return m_TargetTexture != null ? new Rect(0f, 0f, m_TargetTexture.width, m_TargetTexture.height) : new Rect(0f, 0f, Screen.width, Screen.height);
			}
		}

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

		// Half the view's width and height at distance 1 in front of the camera.
		Vector2 HalfExtent()
		{
			float h = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		// x and y from 0 to 1 across the camera's view, z the distance in front of the camera along its forward axis.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent();
			return new Vector3(local.x / (local.z * half.x) * 0.5f + 0.5f, local.y / (local.z * half.y) * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent();
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x * position.z, (position.y * 2f - 1f) * half.y * position.z, position.z);
			return transform.position + transform.rotation * local;
		}

		// Pixels from the bottom left of the screen; z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(v.x * r.width, v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(position.x / r.width, position.y / r.height, position.z);
		}

		// From the near plane, away from the camera.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, NearClip));
			return new Ray(origin, origin - transform.position);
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
		public const int QUADS = 7;

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadOrtho()
		{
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
