public class IniConfig
{
}
