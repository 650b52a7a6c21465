// Stand-in for small outside libraries that one file of src/ each imports but takes no names from.
namespace KvAppFoundation.Format
{
}

namespace KvAppCommon
{
}

namespace WUWSC.ClassBase
{
}

namespace WUWSC.CTMethod
{
}

namespace WSCommon.Text
{
}

namespace WMD.Common.Event
{
}

namespace Mp4V2
{
}

namespace MobileDevice
{
}
