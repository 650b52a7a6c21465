/// <summary>
/// Generic callback receiving the sender and a value of type T.
/// </summary>
public delegate void ValueEventHandler<T>(object sender, T currentStep);
