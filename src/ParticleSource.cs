using UnityEngine;

/// <summary>
/// Colour control that can return a constant, a random blend of two constants, or a gradient
/// sample; Evaluate may draw from Random each call, so repeated reads can differ.
/// </summary>
[System.Serializable]
public class ParticleSourceColorControl
{
    public ParticleSourceColorControlType controlType;
    public Color minValue = Color.white;
    public Color maxValue = Color.black;
    public Gradient minGradient;
    public Gradient maxGradient;

    public ParticleSourceColorControl(Color minValue, Color maxValue, ParticleSourceColorControlType controlType)
    {
        this.minValue = minValue;
        this.maxValue = maxValue;
        this.controlType = controlType;
    }

    public float time { get; set; }

    /// <summary>
    /// time is expected in 0..1, the normalised cycle position set by ParticleSource each update;
    /// the gradient modes need minGradient (and maxGradient) to be assigned.
    /// </summary>
    public Color Evaluate(float time)
    {
        switch (controlType)
        {
            case ParticleSourceColorControlType.Constant:
                return minValue;
            case ParticleSourceColorControlType.RandomBetweenConstants:
                return Color.Lerp(minValue, maxValue, Random.value);
            case ParticleSourceColorControlType.Gradient:
                return minGradient.Evaluate(time);
            case ParticleSourceColorControlType.RandomBetweenGradients:
                return Color.Lerp(minGradient.Evaluate(time), maxGradient.Evaluate(time), Random.value);
        }

        return minValue;
    }

    /// <summary>
    /// Lets a field be initialised straight from a Color, giving a Constant control with both ends
    /// set to that colour.
    /// </summary>
    public static implicit operator ParticleSourceColorControl(Color c)
    {
        return new ParticleSourceColorControl(c, c, ParticleSourceColorControlType.Constant);
    }

    /// <summary>
    /// Converting to Color samples at the stored time, so random modes give a fresh value on every
    /// conversion.
    /// </summary>
    public static implicit operator Color(ParticleSourceColorControl c)
    {
        return c.Evaluate(c.time);
    }
}

/// <summary>
/// Particle source.
/// </summary>
public class ParticleSource : MonoBehaviour
{
    /// <summary>
    /// Name of particle system object (from resources)
    /// </summary>
    public string systemPrototype;

    /// <summary>
    /// System to emit from
    /// </summary>
    public ParticleSystem system;

    /// <summary>
    /// Shape ellipse/box etc
    /// </summary>
    [SerializeField]
    private ParticleSourceShape _shape;

    /// <summary>
    /// Direction direction/cone is pointing
    /// </summary>
    [SerializeField]
    private int _direction;

    private Matrix4x4 _matrix;

    /// <summary>
    /// Emitte particles based on the distance to shape travelled (this is multiplied by distance travelled per frame, so particle count can become asymptotic)
    /// </summary>
    public float emissionByDistance;

    /// <summary>
    /// Scale emission by the volume of the shape
    /// </summary>
    public bool emissionByVolume;

    public bool debugEmission;

    public bool useUnscaledTime;

    /// <summary>
    /// Will emissions begin after the play button is pressed (If set to false, emissions must be expressly started)
    /// </summary>
    [SerializeField]
    private bool _emissionEnabled = true;

    /// <summary>
    /// Offset from transform
    /// </summary>
    public Vector3 _offset;

    /// <summary>
    /// Part of the cone that particles are emitted from
    /// </summary>
    public ParticleSourceEmitType emitFrom;

    /// <summary>
    /// Random seed factor
    /// </summary>
    public int seed = 12345;

    /// <summary>
    /// Emission duration, the animation will repeat if Looping is enabled
    /// </summary>
    public float duration = 5;

    /// <summary>
    /// Loop the duration trigger, rather than starting stopping after 'duration'
    /// </summary>
    public bool looping = true;

    /// <summary>
    /// Particles per second emitted
    /// </summary>
    public ParticleSourceFloatControl emission = 30.0f;

    /// <summary>
    /// LifeTime for created particles
    /// </summary>
    public ParticleSourceFloatControl startLifetime = 5;

    /// <summary>
    /// Base speed for created particles, before tweode by Local/WorldDirection, UseShapeDirection etc
    /// </summary>
    public ParticleSourceFloatControl startSpeed = 5;

    /// <summary>
    /// Base size for created particles
    /// </summary>
    public ParticleSourceFloatControl startSize = 1;

    /// <summary>
    /// Start particles size with the scale of this component
    /// -1 = ignore,
    /// 0 = X,
    /// 1 = Y,
    /// 2 = Z,
    /// 3 = average of local scale,
    /// 4 = average of world scale,
    /// 5 = maximum of world scale,
    /// 6 = maximum of world scale,
    /// </summary>
    public int inheritSourceScale = -1;

    /// <summary>
    /// Start rotation of particles around axis defined by AxisOfRotation
    /// </summary>
    public ParticleSourceFloatControl startRotation = 0;

    /// <summary>
    /// Start color of particles
    /// </summary>
    public ParticleSourceColorControl startColor = Color.white;

    /// <summary>
    /// Scale in box
    /// </summary>
    public Vector3 size = Vector3.one;

    /// <summary>
    /// Radius of shape
    /// </summary>
    public float radius = 1;

    /// <summary>
    /// Angle of cone at maximum
    /// </summary>
    public float angle = 25.0f;

    /// <summary>
    /// Depth of cone where normal output occurs
    /// </summary>
    public float depth = 5.0f;

    /// <summary>
    /// Amount the surface normal contributes to the velocity of particles
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float velocityFromSurface = 1.0f;

    /// <summary>
    /// Apply local direction for particle
    /// </summary>
    public Vector3 localDirection;

    /// <summary>
    /// Apply world direction for particle
    /// </summary>
    public Vector3 worldDirection;

    /// <summary>
    /// Randomize particle direction by a random factor of DirectionVariance * 100%
    /// </summary>
    [Range(0, 1)]
    public float randomDirection;

    /// <summary>
    /// Amount of the source's velocity applied to particles
    /// </summary>
    public float inheritVelocity;

    /// <summary>
    /// Emit from the surface of the shape only
    /// </summary>
    public bool emitFromShell;

    /// <summary>
    /// Maximum cone angle, just below 90 degrees
    /// </summary>
    public static readonly float nintyMax = 89.9f;

    /// <summary>
    /// Chosen by the shape setter; while null, Spawn emits nothing.
    /// </summary>
    private ShapeFunction applyShape;

    /// <summary>
    /// Frame number of the last localPosition refresh, so the position is computed at most once per
    /// frame.
    /// </summary>
    private int localPositionFrame;

    private Vector3 _localPosition;
    
    private int _seed;

    private float _accumulator;

    private float _cycleTime;

    private float _time = 0;

    private Vector3 _lastPosition;

    private Vector3 _velocity;

    private Vector3 _deltaPosition;

    private Transform _systemTransform;

    public delegate void ShapeFunction(out Vector3 position, out Vector3 velocity);

    /// <summary>
    /// Setting the shape also picks the sampling function; Validate re-assigns it after
    /// deserialisation, because the serialized field alone leaves applyShape unset.
    /// </summary>
    public ParticleSourceShape shape { get { return _shape; }
        set
        {
            _shape = value;

            switch (_shape)
            {
                case ParticleSourceShape.Sphere: applyShape = ShapeSphere; break;
                case ParticleSourceShape.Hemisphere: applyShape = ShapeHemisphere; break;
                case ParticleSourceShape.Cone: applyShape = ShapeCone; break;
                case ParticleSourceShape.Box: applyShape = ShapeBox; break;
            }
        } }

    /// <summary>
    /// Re-enabling resets the cycle clock, so a non-looping source runs again from the start.
    /// </summary>
    public bool emissionEnabled
    {
        get { return _emissionEnabled; }
        set
        {
            _emissionEnabled = value;

            if (_emissionEnabled)
            {
                _cycleTime = 0;
            }
        }
    }

    /// <summary>
    /// Setting the direction rebuilds the cone matrix; values other than 0, 1 or 2 keep the
    /// previous rotation.
    /// </summary>
    public int direction { get { return _direction; }
        set
        {
            _direction = value;

            AssignMatrix();
        } }

    public Matrix4x4 matrix { get { return _matrix; } }

    public float Volume { get {

            Vector3 s = transform.lossyScale;

            switch (_shape)
            {
                // Scaled by the largest world axis only, so with non-uniform scale this is an
                // overestimate.
                case ParticleSourceShape.Sphere: return 4.0f / 3.0f * Mathf.PI * radius * radius * radius * Mathf.Max(s.x, s.y, s.z);
                case ParticleSourceShape.Hemisphere: return 2.0f / 3.0f * Mathf.PI * radius * radius * radius * Mathf.Max(s.x, s.y, s.z);
                case ParticleSourceShape.Cone: {
                        float a = radius * 2.0f;
                        // b is the far diameter of the cone; the angle is clamped just below 90 so
                        // Tan stays finite. With radius 1 and angle 45, a = 2 and b = 4.
                        float b = radius * (1.0f + Mathf.Tan(Mathf.Min(angle, nintyMax) * Mathf.Deg2Rad)) * 2.0f;
                        // Frustum-style volume with diameters. With depth 5, a = 2 and b = 4 this
                        // gives (PI*5/12)*(4+8+16), about 36.7, before the scale factor.
                        return (Mathf.PI * depth) / 12.0f * (a * a + b * a + b * b) * Mathf.Max(s.x, s.y, s.z);
                    }
                case ParticleSourceShape.Box: return size.x * size.y * size.z * Mathf.Max(s.x, s.y, s.z);
            }

            return 0; }}

    void AssignMatrix()
    {
        switch (direction)
        {
            case 0: _matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 90, 0), Vector3.one); break; // x
            case 1: _matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(-90, 0, 0), Vector3.one); break; // y
            case 2: _matrix = Matrix4x4.identity; break; // z
        }

        // The offset is applied after the direction rotation, so it moves the shape in the
        // source's unrotated local axes.
        _matrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one) * _matrix;
    }

    public Vector3 offset { get { return _offset; }
        set
        {
            _offset = value;

            AssignMatrix();
        } }

    public Transform systemTransform { get
        {
            if (_systemTransform == null)
            {
                _systemTransform = system.transform;
            }

            return _systemTransform;
        } }

    Vector3 localPosition
    {
        get
        {
            // This uses the system's space: in Local simulation it is the source position relative
            // to the system transform, otherwise the world position.
            if (localPositionFrame != Time.frameCount && system != null)
            {
                if (system.simulationSpace == ParticleSystemSimulationSpace.Local)
                {
                    _localPosition = systemTransform.InverseTransformPoint(transform.position);
                }
                else
                {
                    _localPosition = transform.position;
                }

                localPositionFrame = Time.frameCount;
            }

            return _localPosition;
        }
    }

    void GetLastPosition(float deltaTime)
    {
        // This is the previous position minus the current one, so it points backwards along the
        // motion; the distance emission and inheritVelocity rely on that sign.
        _deltaPosition = _lastPosition - localPosition;

        // A deltaTime of zero (time scale zero) leaves no velocity rather than an infinite or NaN one.
        _velocity     = deltaTime > 0 ? _deltaPosition / deltaTime : Vector3.zero;
        _lastPosition = localPosition;
    }

    void Start()
    {
        _seed = seed;

        if (emissionEnabled)
        {
            _cycleTime = 0;
        }
    }

    void Awake()
    {
        if (system == null && !string.IsNullOrEmpty(systemPrototype))
        {
            system = ObjectFactory.Prefetch(systemPrototype, -1).Identity().Spawn().GetComponent<ParticleSystem>();
        }
    }

    protected virtual void OnEnable()
    {
        // Priming the last position first makes the first delta zero, so enabling does not produce
        // a spurious velocity burst.
        _lastPosition = localPosition;

        GetLastPosition(1);

        Validate();
    }

    void Update()
    {
        UpdateSystem(useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);

        if (!Application.isPlaying && system != null)
        {
            // In edit mode the system is advanced by hand so emissions show in the scene view.
            system.Simulate(0.01f, true, false);
        }
    }

    public void UpdateSystem(float deltaTime)
    {
        if (!emissionEnabled || system == null)
        {
            return;
        }

        // Get positions
        GetLastPosition(deltaTime);

        // Abs cycle time
        _cycleTime += deltaTime;

        if (looping)
        {
            // With looping the clock wraps into 0..duration. A duration of zero would give NaN
            // here and in the division below.
            _cycleTime = _cycleTime % duration;
        }

        else
        {
            // A non-looping source stops at the end of the cycle (_time = 1): it emits for that
            // update, then disables itself.
            _cycleTime = Mathf.Min(_cycleTime, duration);
        }

        // 0.0f to 1.0f value
        _time = _cycleTime / duration;

        // Update time values
        emission.time = _time;
        startLifetime.time = _time;
        startSpeed.time = _time;
        startSize.time = _time;
        startRotation.time = _time;
        startColor.time = _time;

        // Emit with rate
        if (emission > 0)
        {
            // Accumulate volumes
            if (emissionByVolume)
            {
                // Fractional particles carry over between frames. At 30/s and 60 fps each frame
                // adds 0.5, so one particle spawns every second frame.
                _accumulator += (float)emission * deltaTime * Volume;
            }
            else
            {
                _accumulator += (float)emission * deltaTime;
            }

            if (_accumulator >= 1.0f)
            {
                int spawnCount = Mathf.FloorToInt(_accumulator);

                _accumulator %= 1.0f;

                // Cache current seed
                int beforeSeed = Random.seed;

                Random.seed = _seed;

                for (int i = 0; i < spawnCount; i++)
                {
                    Spawn();
                }

                // Store seed
                _seed = Random.seed;

                // Set cached seed
                Random.seed = beforeSeed;
            }
        }

        // Distance
        if (emissionByDistance > 0)
        {
            float d = _deltaPosition.magnitude;

            // Particles spread along the path moved this frame; moving 2 units with
            // emissionByDistance 3 gives c = 6, spaced every 1/6 of the path.
            float c = Mathf.Floor(d * emissionByDistance);

            if (c > 0)
            {
                if (emissionByVolume)
                {
                    c *= Volume;
                }

                float s = (1.0f / c);
                float t = 0;

                // Because of the inclusive bound this spawns c+1 particles, covering both ends of
                // the segment. These do not use the seeded stream.
                while (t <= 1.0f)
                {
                    Spawn(_localPosition + _deltaPosition * t);

                    t += s;
                }
            }
        }

        // Looping false, at the end of its duration
        if (!looping && _cycleTime >= duration)
        {
            emissionEnabled = false;
        }
    }

    private void Spawn()
    {
        Spawn(transform.position);
    }

    private void Spawn(Vector3 worldPosition)
    {
        // SHAPE FUNCTION, gets particle position and velocity
        if (applyShape == null)
        {
            return;
        }

        Vector3 fromPosition, fromDirection;

        applyShape(out fromPosition, out fromDirection);

        // The shape is sampled around transform.position and then shifted so it is centred on the
        // requested point.
        fromPosition = fromPosition - transform.position + worldPosition;

        // Convert back to local space
        if (system.simulationSpace == ParticleSystemSimulationSpace.Local)
        {
            fromPosition = system.transform.InverseTransformPoint(fromPosition);
            fromDirection = system.transform.InverseTransformDirection(fromDirection);
        }

        float scale = 1;

        // Values 5 and 6 behave the same here. Values above 6 index past Z and would throw.
        if (inheritSourceScale == 6)
        {
            Vector3 s = transform.lossyScale;

            scale = Mathf.Max(s.x, s.y, s.z);
        }
        else if (inheritSourceScale == 5)
        {
            Vector3 s = transform.lossyScale;

            scale = Mathf.Max(s.x, s.y, s.z);
        }
        else if (inheritSourceScale == 4)
        {
            Vector3 s = transform.lossyScale;

            scale = (s.x + s.y + s.z) / 3;
        }
        else if (inheritSourceScale == 3)
        {
            Vector3 s = transform.localScale;

            scale = (s.x + s.y + s.z) / 3;
        }
        else if (inheritSourceScale >= 0)
        {
            Vector3 s = transform.localScale;

            scale = s[inheritSourceScale];
        }
        
        // Assign params to emission
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams()
        {
            position = fromPosition,
            velocity = (fromDirection - _velocity * inheritVelocity),
            startSize = startSize * scale,
            startLifetime = startLifetime,
            startColor = (Color)startColor,
            rotation = startRotation,
            axisOfRotation = Random.onUnitSphere,
            randomSeed = (uint)Random.Range(int.MinValue, int.MaxValue),
            angularVelocity = Random.Range(-1.0f, 1.0f)
        };

        // Emit manually with set random seed
        system.Emit(emitParams, 1);
    }

    void OnDrawGizmos()
    {
        if (system != null && _emissionEnabled)
        {
            Gizmos.DrawLine(transform.position, system.transform.position);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

        switch (_shape)
        {
            case ParticleSourceShape.Sphere: Gizmos.DrawWireSphere(transform.position, radius); break;
            case ParticleSourceShape.Hemisphere: Gizmos.DrawWireSphere(transform.position, radius); break;

            case ParticleSourceShape.Box:
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.DrawWireCube(Vector3.zero, size);
                break;

            case ParticleSourceShape.Cone:

                // Draws the cone as 16 segments on the base and far rings, with a side edge every
                // 4 segments.
                Gizmos.matrix = transform.localToWorldMatrix * matrix;
                Gizmos.DrawRay(Vector3.zero, Vector3.forward * depth);

                float s = (360.0f / 16.0f) * Mathf.Deg2Rad;

                Vector3 p = new Vector3(Mathf.Sin(15 * s), Mathf.Cos(15 * s));
                Vector3 q;

                float r = radius * (1.0f + Mathf.Tan(Mathf.Min(angle, nintyMax) * Mathf.Deg2Rad));

                for (int i = 0; i < 16; i++)
                {
                    q = new Vector3(Mathf.Sin(i * s), Mathf.Cos(i * s));

                    Gizmos.DrawLine(q * r + Vector3.forward * depth, p * r + Vector3.forward * depth);
                    Gizmos.DrawLine(q * radius, p * radius);

                    if (i % 4 == 0)
                    {
                        Gizmos.DrawLine(q * r + Vector3.forward * depth, q * radius);
                    }

                    p = q;
                }

                break;
        }

        // Debug spawn
        if (debugEmission)
        {
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.green;

            // The gizmo preview restarts from the fixed seed every redraw, so the preview points
            // stay still.
            int beforeSeed = Random.seed;

            Random.seed = seed;

            Vector3 d, p;

            float j = emission;

            // Accumulate volumes
            if (emissionByVolume)
            {
                j *= Volume;
            }

            // Previews one second's worth of particles. Because of the < comparison, fractional
            // counts round up.
            for (int i = 0; i < j; i++)
            {
                switch (_shape)
                {
                    case ParticleSourceShape.Sphere: ShapeSphere(out p, out d); break;
                    case ParticleSourceShape.Hemisphere: ShapeHemisphere(out p, out d); break;
                    case ParticleSourceShape.Box: ShapeBox(out p, out d); break;
                    case ParticleSourceShape.Cone: ShapeCone(out p, out d); break;
                    default:
                        p = Vector3.zero;
                        d = Vector3.zero; break;
                }

                Gizmos.DrawWireSphere(p, 0.05f);
                Gizmos.DrawRay(p, d);
            }

            Random.seed = beforeSeed;
        }
    }

    protected virtual void OnValidate()
    {
        Validate();
    }

    /// <summary>
    /// Setting each property through its setter rebuilds applyShape and the matrix from the
    /// serialized fields.
    /// </summary>
    private void Validate()
    {
        // Setup shape function
        shape = _shape;

        // Update matrix
        direction = _direction;

        // Assign offset
        offset = _offset;
    }

    // Combined Simulate and Update calls for interpolated gameplay rendering
    public ParticleSystem Simulate(float deltaTime, bool updateSystem)
    {
        if (system != null)
        {
            UpdateSystem(deltaTime);

            if (updateSystem)
            {
                system.Simulate(deltaTime, true, false);

                Debug.Log(name);
            }
        }

        return system;
    }

    public void Emit()
    {
        Emit(emission, emissionByVolume);
    }

    /// <summary>
    /// The source seed is reset on every call, so repeated bursts always use the same random
    /// sequence.
    /// </summary>
    public void Emit(float count, bool byVolume = false)
    {
        if (system == null)
        {
            Debug.LogWarning(string.Format("Cannot Emit particles from {0}, 'system' is null", name));

            return;
        }

        int beforeSeed = Random.seed;

        Random.seed = seed;

        int spawnCount = 0;

        if (byVolume && Volume > 0)
        {
            // With byVolume the count is truncated; otherwise it is rounded up, so 0.2 still emits
            // one particle.
            spawnCount = (int)(count * Volume);
        }
        else
        {
            spawnCount = Mathf.CeilToInt(count);
        }

        for (int i = 0; i < spawnCount; i++)
        {
            Spawn();
        }

        Random.seed = beforeSeed;
    }

    private void ShapeCone(out Vector3 position, out Vector3 velocity)
    {
        Vector3 p = Vector3.zero;

        // The random angle covers the full circle, from -PI to PI.
        float t = Random.Range(-1.0f, 1.0f) * Mathf.PI;

        position = Vector3.zero;

        // Start at base circle
        if (emitFrom == ParticleSourceEmitType.BaseShell)
        {
            p.x = Mathf.Sin(t);
            p.y = Mathf.Cos(t);
            p.z = 0;

            position = transform.TransformPoint(_matrix.MultiplyPoint(p * radius));
        }

        // Emit contents of base
        else if (emitFrom == ParticleSourceEmitType.Base)
        {
            p.x = Mathf.Sin(t) * Random.value;
            p.y = Mathf.Cos(t) * Random.value;
            p.z = 0;

            position = transform.TransformPoint(_matrix.MultiplyPoint(p * radius));
        }

        // Emit cone Volume
        else if (emitFrom == ParticleSourceEmitType.Volume)
        {
            // Length in cone
            float l = Random.value;

            p.x = Mathf.Sin(t) * Random.value;
            p.y = Mathf.Cos(t) * Random.value;
            p.z = 0;

            // l = 0 lands on the widened far ring at z = depth, and l = 1 on the base ring at z =
            // 0. The widening factor here multiplies the tangent by depth, unlike Volume and the
            // gizmo.
            position = Vector3.Lerp(p * (1.0f + Mathf.Tan(Mathf.Min(angle, nintyMax) * Mathf.Deg2Rad) * depth), p, l) * radius;

            position.z = depth * (1f - l);

            position = transform.TransformPoint(_matrix.MultiplyPoint(position));
        }

        // Emit shell
        else if (emitFrom == ParticleSourceEmitType.VolumeShell)
        {
            float l = Random.value;

            p.x = Mathf.Sin(t);
            p.y = Mathf.Cos(t);
            p.z = 0;

            position = Vector3.Lerp(p * (1.0f + Mathf.Tan(Mathf.Min(angle, nintyMax) * Mathf.Deg2Rad) * depth), p, l) * radius;

            position.z = depth * (1f - l);

            position = transform.TransformPoint(_matrix.MultiplyPoint(position));
        }

        // The velocity follows the radial direction p, not the cone slant. For the Volume mode p
        // is scaled by Random.value, but ProcessVelocity normalises it.
        velocity = ProcessVelocity(_matrix.MultiplyVector(p));
    }

    private void ShapeSphere(out Vector3 position, out Vector3 velocity)
    {
        Vector3 v = Random.onUnitSphere;

        // Emit from shell only
        if (emitFromShell)
        {
            position = transform.TransformPoint(v * radius);
        }
        else
        {
            // A linear radius puts more particles near the centre than a uniform volume fill
            // would.
            position = transform.TransformPoint(v * radius * Random.value);
        }

        velocity = ProcessVelocity(v);
    }

    private void ShapeHemisphere(out Vector3 position, out Vector3 velocity)
    {
        Vector3 v = Random.onUnitSphere;

        // Folding z to be non-negative keeps the hemisphere on the local +Z side.
        v.z = Mathf.Abs(v.z);

        // Emit from shell only
        if (emitFromShell)
        {
            position = transform.TransformPoint(v * radius);
        }
        else
        {
            position = transform.TransformPoint(v * radius * Random.value);
        }

        velocity = ProcessVelocity(v);
    }

    private void ShapeBox(out Vector3 position, out Vector3 velocity)
    {
        Vector3 v = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));

        // Emit from shell only
        if (emitFromShell)
        {
            // One random axis is pushed to a face at ±1, so the point lies on the box surface.
            v[Random.Range(0, 3)] = Mathf.Sign(Random.value > 0.5f ? -1.0f : 1.0f);
        }

        position = transform.TransformPoint(Vector3.Scale(v * 0.5f, size));

        velocity = ProcessVelocity(v);
    }

    private Vector3 ProcessVelocity(Vector3 vector)
    {
        Vector3 velocity = worldDirection;

        // Add local velocity
        velocity += transform.TransformDirection(localDirection);

        if (velocityFromSurface > 0)
        {
            velocity += transform.TransformDirection(vector) * velocityFromSurface;
        }
        
        // Randomize velocity
        if (randomDirection > 0)
        {
            velocity += Random.onUnitSphere * randomDirection;
        }

        // All direction contributions are blended and then normalised, so only their relative size
        // matters; a zero sum gives a zero velocity.
        return velocity.normalized * startSpeed;
    }
}
