using System;
using System.Collections.Generic;

/// <summary>
/// Runs one token at a time: a token is taken when its condition accepts the current state, and the
/// state changes only when the token reports completion.
/// </summary>
[Obsolete("You should use the CommandQueue with a StateMachine instead.")]
public class TokenStateMachine : IDisposable
{
	public TokenStateMachine()
	{
		m_States = new List<Enum>();
		m_UnconsumedTokens = new List<Token>();
	}

	public Enum CurrentState { get { return m_CurrentState; } }

	public void Dispose()
	{
		if (m_States != null)
		{
			m_States.Clear();
			m_States = null;
		}
		if (m_UnconsumedTokens != null)
		{
			ClearToken();
			m_UnconsumedTokens = null;
		}
		if(m_CurrentToken != null)
		{
			m_CurrentToken.Dispose();
			m_CurrentToken = null;
		}
		m_CurrentState = null;
	}

	/// <summary>
	/// Leaves the current state unchanged when the outcome's target state is null; a non-null
	/// target must have been added with AddState first.
	/// </summary>
	private void SetNewState(Token currentToken)
	{
		// If success & state is not null : set new state
		if (currentToken.IsSuccess && currentToken.SuccessState != null)
		{
			if (!HasState(currentToken.SuccessState)) throw new InvalidOperationException(string.Format("The state '{0}' do not exist.", currentToken.SuccessState));
			m_CurrentState = currentToken.SuccessState;
		}
		else if (!currentToken.IsSuccess && currentToken.FailedState != null)// Else Failed & state is not null : set failed state
		{
			if (!HasState(currentToken.FailedState)) throw new InvalidOperationException(string.Format("The state '{0}' do not exist.", currentToken.FailedState));
			m_CurrentState = currentToken.FailedState;
		}
	}

	public void AddState(Enum state, bool setAsCurrentState = false)
	{
		if (HasState(state)) throw new ArgumentException(string.Format("State is already added '{0}'.", state));

		m_States.Add(state);

		if (setAsCurrentState)
			m_CurrentState = state;
	}

	public bool HasState(Enum state)
	{
		return m_States.Contains(state);
	}

	/// <summary>
	/// Note the default here keeps tokens whose condition fails, while SimpleToken and Token.Init
	/// default to dropping them.
	/// </summary>
	public void AddToken(Func<Enum, bool> consumptionCondition, Action<Token> tokenAction, Enum successState = null, Enum failedState = null, bool keepOnConditionFailed = true)
	{
		SimpleToken unconsumedToken = new SimpleToken(consumptionCondition, tokenAction, successState, failedState, keepOnConditionFailed);
		AddToken(unconsumedToken);
	}

	public void AddToken(Token token)
	{
		m_UnconsumedTokens.Add(token);
	}

	public void ClearToken()
	{
		for (int i = 0; i < m_UnconsumedTokens.Count; i++)
			m_UnconsumedTokens[i].Dispose();

		m_UnconsumedTokens.Clear();
	}
	
	/// <summary>
	/// Each call does one of two things: finishes the running token, or starts the first queued
	/// token whose condition passes, so a finish and a start never happen in the same call.
	/// </summary>
	public void Update()
	{
		if (m_CurrentToken != null)
		{
			// If current token is processed, we set new state
			if (m_CurrentToken.IsCompleted)
			{
				// The token's action must call ActionCompleted, otherwise the machine stays on
				// this token and no other token is ever started.
				SetNewState(m_CurrentToken);

				m_CurrentToken.Dispose();
				m_CurrentToken = null;
			}
		}
		else
		{
			// Tokens to drop are gathered and removed after the loop, because removing them inside
			// the foreach would invalidate the enumerator.
			List<Token> unconsumedTokenConditionFailed = new List<Token>();

			// Search for a token we can consume
			foreach (Token unconsumedToken in m_UnconsumedTokens)
			{
				if (unconsumedToken.ConsumptionCondition(m_CurrentState))
				{
					// Removing this token is only valid because the loop breaks right after it.
					m_UnconsumedTokens.Remove(unconsumedToken);
					m_CurrentToken = unconsumedToken;
					// The action runs inside this Update call, so it may call ActionCompleted at
					// once; the state then changes on the next Update.
					m_CurrentToken.TokenAction(m_CurrentToken);
					break;
				}
				else
				{
					// A dropped token is disposed before its removal, so it must not be queued
					// again afterwards.
					if(!unconsumedToken.KeepOnConditionFailed)
					{
						unconsumedToken.Dispose();
						unconsumedTokenConditionFailed.Add(unconsumedToken);
					}
				}
			}

			for (int i = 0; i < unconsumedTokenConditionFailed.Count; i++)
				m_UnconsumedTokens.Remove(unconsumedTokenConditionFailed[i]);

			unconsumedTokenConditionFailed.Clear();
		}
	}

	public abstract class Token : IDisposable
	{
		protected void Init(Func<Enum, bool> consumptionCondition, Action<Token> tokenAction, Enum successState = null, Enum failedState = null, bool keepOnConditionFailed = false)
		{
			m_ConsumptionCondition = consumptionCondition;
			m_TokenAction = tokenAction;
			m_SuccessState = successState;
			m_FailedState = failedState;
			m_KeepOnConditionFailed = keepOnConditionFailed;
			m_IsCompleted = false;
		}

		public Func<Enum, bool> ConsumptionCondition { get { return m_ConsumptionCondition; } }
		public Action<Token> TokenAction { get { return m_TokenAction; } }
		public Enum SuccessState { get { return m_SuccessState; } }
		public Enum FailedState { get { return m_FailedState; } }
		public bool KeepOnConditionFailed { get { return m_KeepOnConditionFailed; } }
		public bool IsCompleted { get { return m_IsCompleted; } }
		public bool IsSuccess { get { return m_IsSuccess; } }
		private Func<Enum, bool> m_ConsumptionCondition;    // Operation to determine if the token can be consumed or not: func return true -> the token can be processed,
															// return false means that the token will remain in the unconsumed token list.
		private Action<Token> m_TokenAction;                // Operation to determine what we do with the current token
		private Enum m_SuccessState;                        // Success & new current state when token processed
		private Enum m_FailedState;                         // Failed & new current state when token processed
		private bool m_IsCompleted = false;                 // Is token processed ?
		private bool m_IsSuccess = false;                   // Success = has new current state SuccessState, false = has the new state FailedState
		/// <summary>
		/// Only tokens before the consumed one are checked, so tokens later in the queue are not
		/// dropped on this pass.
		/// </summary>
		private bool m_KeepOnConditionFailed = true;        // True: after a token failded in a FIFO queue, we keep the token in our token queue, even if we have next tokens that don't meet the criterias

		protected Token() { }

		public virtual void Dispose()
		{
			m_ConsumptionCondition = null;
			m_TokenAction = null;
			m_SuccessState = null;
			m_FailedState = null;
			m_KeepOnConditionFailed = false;
			m_IsCompleted = false;
		}

		/// <summary>
		/// Can be called from the token action or later; the outcome is read only once IsCompleted
		/// is true.
		/// </summary>
		public void ActionCompleted(bool success)
		{
			m_IsCompleted = true;
			m_IsSuccess = success;
		}
	}

	public class SimpleToken : Token
	{
		public SimpleToken(Func<Enum, bool> consumptionCondition, Action<Token> tokenAction, Enum successState = null, Enum failedState = null, bool keepOnConditionFailed = false)
		{
			Init(consumptionCondition, tokenAction, successState, failedState, keepOnConditionFailed);
		}
	}

	private List<Enum> m_States = null;                         // State list we declared
	private List<Token> m_UnconsumedTokens = null;              // Token queue: we take the first in the list (FIFO queue with possibility to keep a token untreated)
	private Enum m_CurrentState = null;                         // Current state we are: depend on tokens
	private Token m_CurrentToken = null;                        // Current token treating
}
