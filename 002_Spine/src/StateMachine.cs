/// <summary>
/// The global state runs every update beside the current one. SetCurrentState only sets
/// the state; ChangeState exits the old one and enters the new one.
/// </summary>
public class StateMachine<T>
{
    T m_pOwner;

    State<T> m_pCurrentState;

    State<T> m_pGlobalState;

    public StateMachine(T owner)
    {
        m_pOwner = owner;
    }

    public void SetCurrentState(State<T> state)
    {
        m_pCurrentState = state;
    }

    public void SetGlobalStateState(State<T> state)
    {
        m_pGlobalState = state;
    }

    public State<T> CurrentState()
    {
        return m_pCurrentState;
    }

    public void SMUpdate()
    {
        if (m_pGlobalState != null)
        {
            m_pGlobalState.Execute(m_pOwner);
        }
        if (m_pCurrentState != null)
        {
            m_pCurrentState.Execute(m_pOwner);
        }
    }

    public void ChangeState(State<T> newState)
    {
        if (m_pCurrentState != null)
        {
            m_pCurrentState.Exit(m_pOwner);
        }
        m_pCurrentState = newState;
        m_pCurrentState.Enter(m_pOwner);
    }

    /// <summary>
    /// 解冻后重新进入当前状态
    /// </summary>
    public void ResumeState()
    {
        if (m_pCurrentState != null)
        {
            m_pCurrentState.Enter(m_pOwner);
        }
    }

    public bool HandleMessage(Telegram telegram)
    {
        if (m_pCurrentState != null && m_pCurrentState.OnMessage(m_pOwner, telegram))
        {
            return true;
        }
        return m_pGlobalState != null && m_pGlobalState.OnMessage(m_pOwner, telegram);
    }
}
