/*
 * Helpers that search a List<T> by predicate or by Equals, each walking the list from its start in
 * order.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
	/// <summary>
	/// Returns the first match, or default(T) when nothing matches, so a null or zero result cannot
	/// tell a miss from a matching default value.
	/// </summary>
	public static T Find<T>(List<T> list, Predicate<T> match)
	{
		using (List<T>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				T current = enumerator.Current;
				if (!match(current))
				{
					continue;
				}
				return current;
			}
		}
		return default(T);
	}

	public static List<T> FindAll<T>(List<T> list, Predicate<T> match)
	{
		List<T> matches = new List<T>();
		foreach (T item in list)
		{
			if (!match(item))
			{
				continue;
			}
			matches.Add(item);
		}
		return matches;
	}

	/// <summary>
	/// Stops at the first match; an empty list returns false.
	/// </summary>
	public static bool Exists<T>(List<T> list, Predicate<T> match)
	{
		using (List<T>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				T current = enumerator.Current;
				if (!match(current))
				{
					continue;
				}
				return true;
			}
		}
		return false;
	}

	public static bool Contains<T>(List<T> list, T value)
	{
		using (List<T>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				T current = enumerator.Current;
				// Equals is called on each element, so a null element of a reference type throws
				// NullReferenceException.
				if (!current.Equals(value))
				{
					continue;
				}
				return true;
			}
		}
		return false;
	}
}
