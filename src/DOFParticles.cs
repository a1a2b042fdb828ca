/*
 * Each frame resizes this system's particles by their distance from the camera, measured in this
 * object's local space. Near particles grow, and those at or beyond _maxDistance drop to _minSize;
 * this also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DOFParticles : MonoBehaviour {

	[SerializeField] private ParticleSystem _system;
	[SerializeField] private Camera _camera;
	[SerializeField] private float _maxDistance=50;
	[SerializeField] private float _minSize = 0.1f;
	[SerializeField] private float _size = 10.1f;
	[SerializeField] private float _power = 3;

	ParticleSystem.Particle[] particles =new ParticleSystem.Particle[1000];
	
	void Update () {
		int count = _system.GetParticles(particles);
		Vector3 pos = transform.InverseTransformPoint(_camera.transform.position);
		Debug.Log(particles.Length);
		
		for(int i = 0; i < count; i++)
		{
			// At half of _maxDistance, dist is 0.5, cubed 0.125, giving 0.125 × 10.1 + 0.1 ≈ 1.36.
			// Only the first 1000 particles are read back.
			float dist = 1-Mathf.Clamp01((pos - particles[i].position).magnitude / _maxDistance);
			particles[i].startSize = Mathf.Pow(dist, _power) * _size  + _minSize;
		}

		_system.SetParticles(particles, count);
	}
}
