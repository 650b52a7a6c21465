using System.Runtime.CompilerServices;

/// <summary>
/// Extends IDeviceTask with a string-valued Length.
/// </summary>
public interface ITaggedNode : IDeviceTask {
    [SpecialName]
    string Length();
}
