/*
 * A numeric particle parameter that is a constant, random between two constants, a curve over
 * time, or random between two curves. Implicit conversions let a float be assigned, which becomes
 * Constant. They also let the control be read as a float, evaluated at its stored time.
 */
using UnityEngine;

[System.Serializable]
public class ParticleSourceFloatControl
{
    public ParticleSourceNumberControlType controlType;
    public AnimationCurve minCurve;
    public AnimationCurve maxCurve;
    public float minValue = 1f;
    public float maxValue = 1f;

    public float time { get; set; }

    public ParticleSourceFloatControl(float minValue, float maxValue, ParticleSourceNumberControlType controlType)
    {
        this.minValue = minValue;
        this.maxValue = maxValue;
        this.controlType = controlType;
    }

    public float Evaluate(float time)
    {
        switch(controlType)
        {
        case ParticleSourceNumberControlType.Constant:
            return minValue;
        case ParticleSourceNumberControlType.RandomBetweenConstants:
            // Each evaluation draws a new value, with both limits possible.
            return Random.Range(minValue, maxValue);
        case ParticleSourceNumberControlType.Curve:
            return minCurve.Evaluate(time);
        case ParticleSourceNumberControlType.RandomBetweenCurves:
            // Both curves are sampled at the same time and a value is drawn between them.
            return Random.Range(minCurve.Evaluate(time), maxCurve.Evaluate(time));
        }

        // Any other enum value falls back to minValue.
        return minValue;
    }

    public static implicit operator ParticleSourceFloatControl(float f)
    {
        return new ParticleSourceFloatControl(f, f, ParticleSourceNumberControlType.Constant);
    }

    public static implicit operator float(ParticleSourceFloatControl f)
    {
        // Uses the stored time, so set time before reading. The random modes give a new value on
        // every read.
        return f.Evaluate(f.time);
    }


}
