// The program's namespaces that some files import although all their names now live elsewhere.
namespace NewTunesGo.Util
{
}

namespace NewTunesGo.UI
{
}

namespace NewTunesGo.Logs
{
}

namespace NewTunesGo.Tasks
{
}
