using System.CodeDom.Compiler;
using System.Configuration;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
internal sealed class AppSettings : ApplicationSettingsBase
{
	public static AppSettings Default()
	{
		return AppSettings.defaultInstance;
	}

	private static AppSettings defaultInstance = ((AppSettings)SettingsBase.Synchronized(new AppSettings()));
}
