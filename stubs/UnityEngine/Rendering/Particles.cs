// Stand-in for the Unity engine's ParticleSystem and the legacy Particle, ParticleEmitter, ParticleAnimator and ParticleRenderer (headless): particles emitted, moved and expired on the game clock, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float startSize { get; set; }
			public float remainingLifetime { get; set; }
		}

		public struct EmitParams
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float startSize { get; set; }
			public float startLifetime { get; set; }
			public Color startColor { get; set; }
			public float rotation { get; set; }
			public Vector3 axisOfRotation { get; set; }
			public uint randomSeed { get; set; }
			public float angularVelocity { get; set; }
		}

		// A view of its system, as in the engine: a copy still changes the system.
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system)
			{
				m_System = system;
			}

			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
		}

		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] bool m_EmissionEnabled = true;
		readonly List<Particle> m_Particles = new List<Particle>();
		bool m_Paused;
		float m_Clock = float.NaN;

		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		// The engine's defaults; nothing here changes them.
		public int maxParticles { get { return 1000; } }
		public ParticleSystemSimulationSpace simulationSpace { get { return ParticleSystemSimulationSpace.Local; } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		// Brings the particles up to the game clock (scaled time); a paused system does not age.
		void Age()
		{
			float now = Time.time;
			if (!float.IsNaN(m_Clock) && !m_Paused)
			{
				Advance(now - m_Clock);
			}
			m_Clock = now;
		}

		void Advance(float dt)
		{
			if (dt <= 0f)
			{
				return;
			}
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_Particles[i];
				p.remainingLifetime -= dt;
				p.position += p.velocity * dt;
				if (p.remainingLifetime > 0f)
				{
					m_Particles[i] = p;
				}
				else
				{
					m_Particles.RemoveAt(i);
				}
			}
		}

		// Adds count particles, up to maxParticles alive.
		public void Emit(EmitParams emitParams, int count)
		{
			Age();
			for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
			{
				m_Particles.Add(new Particle { position = emitParams.position, velocity = emitParams.velocity, startSize = emitParams.startSize, remainingLifetime = emitParams.startLifetime });
			}
		}

		public int GetParticles(Particle[] particles)
		{
			Age();
			int n = Math.Min(particles.Length, m_Particles.Count);
			m_Particles.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Age();
			m_Particles.Clear();
			m_Particles.AddRange(new ArraySegment<Particle>(particles, 0, Math.Max(0, Math.Min(Math.Min(size, particles.Length), maxParticles))));
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.Age();
				s.m_Particles.Clear();
			}
		}

		// Moves the particles on by t seconds (after clearing them when restarting), then leaves the system paused.
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.Age();
				if (restart)
				{
					s.m_Particles.Clear();
				}
				s.Advance(t);
				s.m_Paused = true;
			}
		}
	}

	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float size { get; set; }
		public Color color { get; set; }
	}

	public class ParticleEmitter : Component
	{
		readonly List<Particle> m_Particles = new List<Particle>();
		float m_Clock = float.NaN;

		// The engine's defaults; nothing here changes them.
		public Vector3 worldVelocity { get; }
		public Vector3 rndVelocity { get; }
		public float minSize { get; } = 0.1f;
		public float maxSize { get; } = 0.1f;
		public float minEnergy { get; } = 3f;
		public float maxEnergy { get; } = 3f;
		public float angularVelocity { get; }
		public float rndAngularVelocity { get; }
		public bool rndRotation { get; }

		// The particles alive on the game clock: energy runs down in seconds, position follows velocity.
		public Particle[] particles
		{
			get
			{
				Age();
				return m_Particles.ToArray();
			}
			set
			{
				Age();
				m_Particles.Clear();
				m_Particles.AddRange(value);
			}
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
			Age();
			m_Particles.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color });
		}

		void Age()
		{
			float now = Time.time;
			float dt = float.IsNaN(m_Clock) ? 0f : now - m_Clock;
			m_Clock = now;
			if (dt <= 0f)
			{
				return;
			}
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_Particles[i];
				p.energy -= dt;
				p.position += p.velocity * dt;
				if (p.energy > 0f)
				{
					m_Particles[i] = p;
				}
				else
				{
					m_Particles.RemoveAt(i);
				}
			}
		}
	}

	public class ParticleAnimator : Component
	{
	}

	public class ParticleRenderer : Renderer
	{
	}
}
