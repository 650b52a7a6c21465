/*
 * Predicate over a whole non-generic ICollection that returns true or false.
 */
using System.Collections;

public delegate bool CollectionFilterHandler(ICollection items);
