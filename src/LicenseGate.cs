/*
 * Gates features on registration and offers a modal dialog for buying or registering.
 */
using NewTunesGo.Register;
using System.Windows.Forms;

internal class LicenseGate
{
	public static bool CanUseFeature(string feature)
	{
		// The feature argument is ignored; access is allowed when registered or when
		// LicenseChecker.smethod_2 returns false.
		return RegistrationManager.smethod_1() || !LicenseChecker.smethod_2();
	}

	/// <summary>
	/// 购买窗口
	/// </summary>
	public static DialogResult ShowBuyRegisterDialog(IWin32Window owner, string source)
	{
		DialogResult dialogResult;
		using (RegisterForm registerForm = new RegisterForm(RegType.Buy_Regform, source, true))
		{
			dialogResult = registerForm.ShowDialog(owner);
		}
		return dialogResult;
	}
}
