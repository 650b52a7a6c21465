/// <summary>
/// Bool-returning check on a PageKind; if parameter is omitted, it defaults to null.
/// </summary>
public delegate bool ModeFilterHandler(object sender, PageKind pageKind, object parameter = null);
