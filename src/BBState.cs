using UnityEngine;

/// <summary>
/// One state of a BBStateMachineBehaviour. The machine calls Enter and Exit as states are set,
/// pushed and popped, and forwards its per-frame and physics callbacks to the active states.
/// Every callback does nothing by default; states override the ones they need.
/// </summary>
public class BBState
{
	public virtual void Enter()
	{
	}

	public virtual void Exit()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void OnAnimatorIK(int layerIndex)
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
	}

	public virtual void OnTriggerExit(Collider other)
	{
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
	}

	public virtual void OnCollisionExit(Collision collision)
	{
	}

	public virtual void OnCollisionStay(Collision collision)
	{
	}
}
