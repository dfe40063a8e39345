/// <summary>
/// The condition a transition of StateMachineAnimation polls every frame while its from-state is
/// current: true makes the transition fire.
/// </summary>
public delegate bool CallbackCondition();
