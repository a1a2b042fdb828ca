/*
 * Animator state behaviour that waits a random min-to-max seconds after the state is entered, then
 * sets transitionTrigger on every state update until the state is left.
 */
using UnityEngine;

public class RandomTransition : StateMachineBehaviour
{
	private float _nextTransition;

	public float min = 0.25f;

	public float max = 0.5f;

	public string transitionTrigger = "Play";

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_nextTransition = Time.time + Random.Range(min, max);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (Time.time > _nextTransition)
		{
			animator.SetTrigger(transitionTrigger);
		}
	}
}
