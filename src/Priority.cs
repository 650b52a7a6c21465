/// <summary>
/// Low is 0, Normal is 1 and High is 2, so numeric order runs from Low to High.
/// </summary>
public enum Priority {
    Low,
    Normal,
    High
}
