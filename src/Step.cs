/// <summary>
/// Three steps numbered 0 to 2 in declaration order.
/// </summary>
public enum Step {
    Step0,
    Step1,
    Step2
}
