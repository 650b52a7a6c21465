// Stand-in for the WUL UI library: namespaces that src/ imports but takes nothing from.
namespace WUL.Core.Util
{
}

namespace WUL.Core.Logging
{
}

namespace WUL.Utilities
{
}

namespace WUL.Utils
{
}

namespace WUL.ThreadBase
{
}

namespace WUL.Objects
{
}

namespace WUL.FileSystem
{
}

namespace WUL.ComponentModel
{
}

namespace WUL.Comp
{
}

namespace WUL.WinForm.SPanel
{
}

namespace WUL.Ctrls.Styles.Skins.Button
{
}

namespace WUL.Ctrls.Native
{
}

namespace WUL.Ctrls.Drawing2D
{
}

namespace WUL.Ctrls.Dialog
{
}

namespace WUL.Ctrls.Comp
{
}
