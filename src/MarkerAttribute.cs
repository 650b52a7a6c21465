using System;

/// <summary>
/// Marks a helper class and its members; it carries no data.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class MarkerAttribute : Attribute
{
}
