/*
 * Callback taking a NewTunesGo PageType; if parameter is omitted, it defaults to null.
 */
using NewTunesGo;

public delegate void PageActionHandler(object sender, PageType pageType, object parameter = null);
