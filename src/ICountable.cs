/*
 * Exposes Length() as a method marked SpecialName that returns an int.
 */
using System.Runtime.CompilerServices;

public interface ICountable {
    [SpecialName]
    int Length();
}
