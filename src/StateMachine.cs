using System.Collections.Generic;

// Small state machine: callbacks by state for load, update and unload.
public class StateMachine
{
	public enum CallbackType
	{
		LOAD,
		UPDATE,
		UNLOAD,
		LATEUPDATE,
		FIXEDUPDATE,
	}

	private const int NO_STATE = -1;

	// callbacks of each state, one list per CallbackType
	private Dictionary<int, List<System.Action>[]> m_States = new Dictionary<int, List<System.Action>[]>();

	private int m_CurrentState = NO_STATE;

	public int CurrentState
	{
		get { return m_CurrentState; }
	}

	public void AddState(int _State)
	{
		GetSlots(_State);
	}

	public void AddCallback(int _State, CallbackType _Type, System.Action _Callback)
	{
		if (_Callback == null)
			return;
		GetSlots(_State)[(int)_Type].Add(_Callback);
	}

	// Unload the old state, then load the new one (nothing when it is the same)
	public void SetState(int _State)
	{
		if (_State == m_CurrentState)
			return;

		int previous = m_CurrentState;
		if (previous != NO_STATE)
		{
			Run(previous, CallbackType.UNLOAD, false);
		}
		m_CurrentState = _State;
		Run(_State, CallbackType.LOAD, false);
	}

	public void OnUpdate()
	{
		Run(m_CurrentState, CallbackType.UPDATE, true);
	}

	public void OnLateUpdate()
	{
		Run(m_CurrentState, CallbackType.LATEUPDATE, true);
	}

	public void OnFixedUpdate()
	{
		Run(m_CurrentState, CallbackType.FIXEDUPDATE, true);
	}

	private List<System.Action>[] GetSlots(int _State)
	{
		List<System.Action>[] slots;
		if (!m_States.TryGetValue(_State, out slots))
		{
			slots = new List<System.Action>[5];
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = new List<System.Action>();
			}
			m_States[_State] = slots;
		}
		return slots;
	}

	// stopOnChange: an update stops when a callback changed the state
	private void Run(int _State, CallbackType _Type, bool _StopOnChange)
	{
		List<System.Action>[] slots;
		if (_State == NO_STATE || !m_States.TryGetValue(_State, out slots))
			return;

		System.Action[] callbacks = slots[(int)_Type].ToArray();
		for (int i = 0; i < callbacks.Length; i++)
		{
			if (_StopOnChange && m_CurrentState != _State)
				return;
			callbacks[i]();
		}
	}
}
