/// <summary>
/// Callback receiving two Option values, with the old one first.
/// </summary>
public delegate void StateTransitionHandler(Option oldOption, Option newOption);
