// Namespaces that the program's files name in using directives and whose types now live elsewhere.
namespace TunesGo.Lib.Compoment.MessageBoxes { }
namespace NewTunesGo.NewLibrary { }
namespace NewTunesGo.iTunesLibraryManager.Views.AppleMusic.Control { }
namespace ZALRELIN.AppModel { }
namespace ZALRELIN.Disc { }
namespace ZALRELIN.Libray { }
namespace ZALRELIN.ResourceSyncSubSystem { }
