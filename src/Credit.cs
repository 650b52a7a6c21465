/// <summary>
/// Plain settable holder for a name, role and website string, with no validation.
/// </summary>
public class Credit
{
    public string Name { get; set; }

    public string Role { get; set; }

    public string Website { get; set; }
}
