using System.Collections.Generic;
using System.Linq;
using WUL.Ctrls;

namespace NewTunesGo.CarPlaylistMgr
{
	public partial class ConvertFormatSelectForm
	{
		/// <summary>The extensions ticked as playable by the car, e.g. ".MP3".</summary>
		public List<string> SupportedFormats
		{
			get
			{
				return this.pnlFormats.Controls.OfType<GCheckBox>().Where(chk => chk.Checked).Select(chk => chk.Name.TrimStart('*')).ToList();
			}
		}

		/// <summary>Whether the choice is to be kept and the question not asked again.</summary>
		public bool DontAskAgain
		{
			get
			{
				return this.ckbAsk.Checked;
			}
		}
	}
}
