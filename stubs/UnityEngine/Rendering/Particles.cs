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
			public Color startColor { get; set; }
			public float startLifetime { get; set; }
			public float remainingLifetime { get; set; }
			public float rotation { get; set; }
			public Vector3 axisOfRotation { get; set; }
			public float angularVelocity { get; set; }
			public uint randomSeed { get; set; }
		}

		// Members left unset take the system's start values.
		public struct EmitParams
		{
			float m_StartSize, m_StartLifetime;
			Color m_StartColor;
			bool m_SizeSet, m_LifetimeSet, m_ColorSet;

			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float startSize { get { return m_StartSize; } set { m_StartSize = value; m_SizeSet = true; } }
			public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; m_LifetimeSet = true; } }
			public Color startColor { get { return m_StartColor; } set { m_StartColor = value; m_ColorSet = true; } }
			public float rotation { get; set; }
			public Vector3 axisOfRotation { get; set; }
			public uint randomSeed { get; set; }
			public float angularVelocity { get; set; }

			internal Particle Make(ParticleSystem system)
			{
				Particle p = new Particle();
				p.position = position;
				p.velocity = velocity;
				p.startSize = m_SizeSet ? m_StartSize : system.startSize;
				p.startLifetime = p.remainingLifetime = m_LifetimeSet ? m_StartLifetime : system.startLifetime;
				p.startColor = m_ColorSet ? m_StartColor : system.startColor;
				p.rotation = rotation;
				p.axisOfRotation = axisOfRotation;
				p.randomSeed = randomSeed;
				p.angularVelocity = angularVelocity;
				return p;
			}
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

		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_StartSize = 1f;
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] bool m_Playing = true;
		// Replaced, never changed in place, so a copy made by Instantiate keeps its own particles.
		Particle[] m_Particles = new Particle[0];
		bool m_Paused;
		float m_Clock = float.NaN;

		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
		public ParticleSystemSimulationSpace simulationSpace { get { return m_SimulationSpace; } set { m_SimulationSpace = value; } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }

		public int particleCount
		{
			get
			{
				Age();
				return m_Particles.Length;
			}
		}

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
			List<Particle> alive = new List<Particle>(m_Particles.Length);
			foreach (Particle p in m_Particles)
			{
				Particle q = p;
				q.remainingLifetime -= dt;
				if (q.remainingLifetime > 0f)
				{
					q.position += q.velocity * dt;
					q.rotation += q.angularVelocity * dt;
					alive.Add(q);
				}
			}
			m_Particles = alive.ToArray();
		}

		public void Emit(int count)
		{
			Emit(new EmitParams(), count);
		}

		// Adds count particles, up to maxParticles alive.
		public void Emit(EmitParams emitParams, int count)
		{
			Age();
			int n = Math.Max(0, Math.Min(count, m_MaxParticles - m_Particles.Length));
			Particle[] particles = new Particle[m_Particles.Length + n];
			Array.Copy(m_Particles, particles, m_Particles.Length);
			for (int i = 0; i < n; i++)
			{
				particles[m_Particles.Length + i] = emitParams.Make(this);
			}
			m_Particles = particles;
		}

		public int GetParticles(Particle[] particles)
		{
			Age();
			int n = Math.Min(particles.Length, m_Particles.Length);
			Array.Copy(m_Particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Age();
			Particle[] kept = new Particle[Math.Max(0, Math.Min(Math.Min(size, particles.Length), m_MaxParticles))];
			Array.Copy(particles, kept, kept.Length);
			m_Particles = kept;
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.Age();
				s.m_Playing = true;
				s.m_Paused = false;
			}
		}

		// Emission stops; the particles alive live out their lifetimes.
		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.Age();
				s.m_Playing = false;
				s.m_Paused = false;
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.Age();
				s.m_Particles = new Particle[0];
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
					s.m_Particles = new Particle[0];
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
		public float startEnergy { get; set; }
		public float size { get; set; }
		public Color color { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
	}

	public class ParticleEmitter : Component
	{
		[SerializeField] bool m_Emit = true;
		[SerializeField] Vector3 m_WorldVelocity;
		[SerializeField] Vector3 m_LocalVelocity;
		[SerializeField] Vector3 m_RndVelocity;
		[SerializeField] float m_MinSize = 0.1f;
		[SerializeField] float m_MaxSize = 0.1f;
		[SerializeField] float m_MinEnergy = 3f;
		[SerializeField] float m_MaxEnergy = 3f;
		[SerializeField] float m_AngularVelocity;
		[SerializeField] float m_RndAngularVelocity;
		[SerializeField] bool m_RndRotation;
		// Replaced, never changed in place.
		Particle[] m_Particles = new Particle[0];
		float m_Clock = float.NaN;

		public bool emit { get { return m_Emit; } set { m_Emit = value; } }
		public Vector3 worldVelocity { get { return m_WorldVelocity; } set { m_WorldVelocity = value; } }
		public Vector3 localVelocity { get { return m_LocalVelocity; } set { m_LocalVelocity = value; } }
		public Vector3 rndVelocity { get { return m_RndVelocity; } set { m_RndVelocity = value; } }
		public float minSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public float maxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
		public float minEnergy { get { return m_MinEnergy; } set { m_MinEnergy = value; } }
		public float maxEnergy { get { return m_MaxEnergy; } set { m_MaxEnergy = value; } }
		public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		public float rndAngularVelocity { get { return m_RndAngularVelocity; } set { m_RndAngularVelocity = value; } }
		public bool rndRotation { get { return m_RndRotation; } set { m_RndRotation = value; } }

		// The particles alive on the game clock: energy runs down in seconds, position follows velocity.
		public Particle[] particles
		{
			get
			{
				Age();
				return (Particle[])m_Particles.Clone();
			}
			set
			{
				Age();
				m_Particles = value == null ? new Particle[0] : (Particle[])value.Clone();
			}
		}

		public int particleCount { get { return particles.Length; } }

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
			Age();
			Particle p = new Particle();
			p.position = pos;
			p.velocity = velocity;
			p.size = size;
			p.energy = p.startEnergy = energy;
			p.color = color;
			p.rotation = rotation;
			p.angularVelocity = angularVelocity;
			Particle[] all = new Particle[m_Particles.Length + 1];
			Array.Copy(m_Particles, all, m_Particles.Length);
			all[m_Particles.Length] = p;
			m_Particles = all;
		}

		public void ClearParticles()
		{
			m_Particles = new Particle[0];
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
			List<Particle> alive = new List<Particle>(m_Particles.Length);
			foreach (Particle p in m_Particles)
			{
				Particle q = p;
				q.energy -= dt;
				if (q.energy > 0f)
				{
					q.position += q.velocity * dt;
					q.rotation += q.angularVelocity * dt;
					alive.Add(q);
				}
			}
			m_Particles = alive.ToArray();
		}
	}

	public class ParticleAnimator : Component
	{
	}

	public class ParticleRenderer : Renderer
	{
	}
}
