/*
 * A named list of UpdateVersionItem entries with no members of its own.
 */
using System.Collections.Generic;

public class UpdateVersionList : List<Syromex.LiveUpdate.UpdateVersionItem>
{
}
