// The namespace of the program's shared UI helpers; RecordController imports it.
namespace ZALRELIN.UI.Common
{
}
