/*
 * Holds an icon image together with its shell display name, both set once in the constructor.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

public class FileIconInfo
{
	private Image image;

	private string displayName;

	[System.Runtime.CompilerServices.SpecialName]
	public Image Image()
	{
		return this.image;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string DisplayName()
	{
		return this.displayName;
	}

	/// <summary>
	/// Both values are stored as given, with no null check.
	/// </summary>
	public FileIconInfo(Image image, string displayName)
	{
		this.image = image;
		this.displayName = displayName;
	}
}
