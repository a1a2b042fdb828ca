/*
 * Emits particles from the ParticleEmitter along the path the object moved since the previous
 * frame, so a fast move leaves a trail of evenly spaced particles rather than gaps. Start stores
 * the first position and the emitter. Each Update turns the distance moved into a particle count,
 * emits that many along the segment, then stores the new position.
 */
using UnityEngine;

/// <summary>
/// Particle trail.
/// </summary>
[RequireComponent(typeof(ParticleEmitter))]
[RequireComponent(typeof(ParticleAnimator))]
[RequireComponent(typeof(ParticleRenderer))]
public class ParticleTrail : MonoBehaviour
{
    public float size = 0.2f;

    private float rate = 10;

    protected Vector3 lastPosition;

    protected float accumulator;

    protected ParticleEmitter emitter;

    // Use this for initialization
    void Start()
    {
        accumulator = 0;

        lastPosition = transform.position;

        emitter = GetComponent<ParticleEmitter>();
    }

    // Update is called once per frame
    void Update()
    {
        float distance = (lastPosition - transform.position).magnitude;

        // The density is rate/size particles per unit of distance. With size 0.2 and rate 10, a
        // 0.05 move adds 2.5, so two particles spawn and 0.5 carries over to the next frame.
        accumulator += distance * (rate / size);

        int i = Mathf.FloorToInt(accumulator);

        accumulator -= i;

        float fractionOfDistance = 1.0f / i;

        Vector3 v = transform.position;
        Vector3 w = emitter.worldVelocity;

        // Particle emitter settings
        Vector3 rndVelocity             = emitter.rndVelocity;
                                        
        float minSize                   = emitter.minSize;
        float maxSize                   = emitter.maxSize;
                                        
        float minEnergy                 = emitter.minEnergy;
        float maxEnergy                 = emitter.maxEnergy;
                                        
        float rndAngularVelocity        = emitter.rndAngularVelocity;
        float angularVelocity           = emitter.angularVelocity;

        bool rndRotation                = emitter.rndRotation;

        for (int j = 0; j < i; j++)
        {
            // j runs from 0 to i-1, so the points start at lastPosition and stop short of v. When
            // i is zero the loop never runs.
            emitter.Emit(Vector3.Lerp(lastPosition, v, fractionOfDistance * j), w + Vector3.Scale(Random.insideUnitSphere, rndVelocity),
                Random.Range(minSize, maxSize), Random.Range(minEnergy, maxEnergy), Color.white, (rndRotation ? Random.value * 360 : 0), Random.Range(-rndAngularVelocity, rndAngularVelocity) + angularVelocity);
        }

        lastPosition = v;
    }
}
