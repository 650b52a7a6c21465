// Stand-in for outside Syromex and player/burner namespaces that files of src/ import but take no names
// from (Syromex.CBS: the collect uploader they call is global, see stubs/Services).
namespace Syromex.CBS
{
}

namespace Syromex.Controls.TransitionEffects
{
}

namespace Syromex.Config
{
}

namespace Syromex.Collection.LinkedList
{
}

namespace MediaBurner
{
}

namespace IsoTransferTask
{
}

namespace VLPlayer
{
}
