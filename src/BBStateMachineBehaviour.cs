/*
 * Keeps a stack of BBState objects and enters and exits them as states are set, pushed and popped.
 * Next to the stack it runs one optional super state, which is swapped directly. Subclasses
 * forward Unity callbacks through the protected Machine methods. Each such call goes to the super
 * state first, then to the top of the stack unless a timed transition is still waiting. Entering a
 * state fires onStateEnter before the state's own Enter, and exiting fires onStateExit before
 * Exit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class BBStateMachineBehaviour : MonoBehaviour
{
	#region variables

	public bool debugState = false;

	public Action<BBState> onStateEnter;
	public Action<BBState> onStateExit;
	
	private bool inTransition = false;
	private int transitions = 0;

	#endregion

    #region properties

    public BBState lastState { get; protected set; }

	private Stack<BBState> _state = null;
	
	public Stack<BBState> stateStack
	{
		get { return _state; }
    }
	
	public BBState state
	{
		get 
		{
			// Returns null for a stack that is unset or empty, so callers never hit Peek on an
			// empty stack.
			return (_state == null || _state.Count == 0) ? null : _state.Peek();
        }
        private set 
		{
			if (_state == null)
			{
				_state = new Stack<BBState>();
            }

			// lastState is recorded before the same-state check below, so pushing the current top
			// again still overwrites lastState with that same state.
			if (_state.Count > 0) {
				lastState = _state.Peek();
			} else {
				lastState = null;
			}

			// Pushing the state already on top does nothing else: no Exit, no duplicate entry and
			// no second Enter.
			if (_state.Count > 0 && _state.Peek() == value) return;
			// The old top is exited but stays on the stack underneath, so PopState can return to
			// it later.
			if (_state.Count > 0 && _state.Peek() != null) ExitState();

			_state.Push(value);

			EnterState();
        }
	}

	/// <summary>
	/// Looks at instance fields, public and non-public, whose type strictly derives from T; a field
	/// declared exactly as T fails IsSubclassOf and is skipped. Null fields get a new instance from
	/// Activator.CreateInstance, which needs a parameterless constructor. The callback then
	/// receives every matching field's value, whether it already existed or was just created.
	/// </summary>
	protected void InitializeStates<T>(Action<T> callback) where T : BBState
	{
		FieldInfo[] infos = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		for (int i = 0, n = infos.Length; i < n; i++)
		{
			if (!infos[i].FieldType.IsSubclassOf(typeof(T))) continue;
			if (infos[i].IsDefined(typeof(T), true)) continue;

			if (infos[i].GetValue(this) == null)
			{
				infos[i].SetValue(this, Activator.CreateInstance(infos[i].FieldType));
			}

            if (callback != null)
            {
	            callback(infos[i].GetValue(this) as T);
            }

        }
    }

    public BBState lastSuperState { get; protected set; }

	private BBState _superState;

	public BBState superState
	{
		get
		{
			return _superState;
		}
		set
		{
			// Unlike the stack, assigning the current super state again still exits it and enters
			// it again.
			lastSuperState = _superState;
			
			if (_superState != null) 
			{
				_superState.Exit();
			}
			
			_superState = value;
			
			if (_superState != null) 
			{
				_superState.Enter();
			}
		}
	}
    #endregion

    #region methods

    private void EnterState()
    {
        if (_state == null) return;

        // Unlike the log in ExitState, this one only runs when the top is non-null.
        if (debugState && _state.Peek() != null)
        {
            Debug.Log(string.Format("{0} entering state : {1}", name, _state.Peek().GetType().Name));
        }

		if (onStateEnter != null && _state.Count > 0 && _state.Peek() != null)
        {
	        onStateEnter(_state.Peek());
        }
		
		if (_state != null && _state.Count > 0 && _state.Peek() != null) _state.Peek().Enter();
    }
	
	private void ExitState()
	{
		if (_state == null) return;
		
		if (debugState) 
		{
			Debug.Log(string.Format("{0} leaving state : '{1}'", name, _state.Peek()));
		}

		if (onStateExit != null && _state.Count > 0 && _state.Peek() != null)
		{
			onStateExit(_state.Peek());
        }
        
		if (_state != null && _state.Count > 0 && _state.Peek() != null) _state.Peek().Exit();
	}

	/// <summary>
	/// Only the top state is exited; any states below it are cleared without Exit. Example: the
	/// stack holds A under B. B exits, both are dropped, then C is pushed onto the empty stack, so
	/// lastState becomes null.
	/// </summary>
	public void SetState(BBState state)
	{
		if (_state != null)
        {
			ExitState();
			_state.Clear();
		}
		
		this.state = state;
	}

	public void PushState(BBState state)
	{
		this.state = state;
	}

	/// <summary>
	/// The bottom state is never popped. The state underneath is entered again, and lastState is
	/// left unchanged.
	/// </summary>
	public void PopState()
	{
		if (_state != null && _state.Count > 1)
		{
			ExitState();
			_state.Pop();
			EnterState();
		}
	}

	public Coroutine Transition(BBState newState, float delay)
	{
		return StartCoroutine(TransitionCoroutine(newState, delay));
	}

	/// <summary>
	/// The new state is entered straight away, but its per-frame callbacks wait until the delay has
	/// passed. The super state keeps running throughout. A later transition started meanwhile
	/// keeps the wait going until its own delay has passed.
	/// </summary>
	private IEnumerator TransitionCoroutine(BBState newState, float delay)
	{
		// Example: transition 1 (delay 2) starts at t=0 and transition 2 (delay 1) starts at
		// t=0.5. At t=1.5 transition 2 clears the flag, and at t=2 transition 1 finds 1 != 2 and
		// leaves the flag alone.
		int transition = ++transitions;
		inTransition = true;

		state = newState;

		yield return new WaitForSeconds(delay);

        if (transition == transitions) inTransition = false;
	}

	/// <summary>
	/// The super state always receives the call; the stack top receives it only while inTransition
	/// is false.
	/// </summary>
	protected void MachineFixedUpdate()
	{
		if (superState != null) superState.FixedUpdate();
		if (!inTransition && state != null) state.FixedUpdate();
	}
	
	protected void MachineOnAnimatorIK(int layer)
	{
		if (superState != null) superState.OnAnimatorIK(layer);
		if (!inTransition && state != null) state.OnAnimatorIK(layer);
	}

	protected void MachineUpdate()
	{
		if (superState != null) superState.Update();
		if (!inTransition && state != null) state.Update();
	}

	protected void MachineOnTriggerEnter(Collider other)
	{
		if (superState != null) superState.OnTriggerEnter(other);
		if (!inTransition && state != null) state.OnTriggerEnter(other);
	}

	protected void MachineOnTriggerExit(Collider other)
	{
		if (superState != null) superState.OnTriggerExit(other);
		if (!inTransition && state != null) state.OnTriggerExit(other);
	}

	protected void MachineOnCollisionEnter(Collision collision)
	{
		if (superState != null) superState.OnCollisionEnter(collision);
		if (!inTransition && state != null) state.OnCollisionEnter(collision);
	}

	protected void MachineOnCollisionExit(Collision collision)
	{
		if (superState != null) superState.OnCollisionExit(collision);
		if (!inTransition && state != null) state.OnCollisionExit(collision);
	}

	protected void MachineOnCollisionStay(Collision collision)
	{
		if (superState != null) superState.OnCollisionStay(collision);
		if (!inTransition && state != null) state.OnCollisionStay(collision);
    }

    #endregion
}
