// Stand-in for the WUL UI library: GHtmlLabel and GHtmlPanel, labels whose text is a little HTML, shown as plain text with its line breaks.
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls.Html
{
    public class GHtmlLabel : GLabel
    {
        /// <summary>Keeps the width and fits the height to the text.</summary>
        public bool AutoSizeHeightOnly
        {
            get => AutoHeight;
            set => AutoHeight = value;
        }

        /// <summary>The markup without its tags, with br and p ending lines.</summary>
        internal static string Plain(string html)
        {
            string text = Regex.Replace(html ?? string.Empty, "<br\\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", string.Empty));
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Plain(Text), Font, GetClientRectangle(), Enabled ? Faded(ForeColor) : System.Drawing.SystemColors.GrayText, TextFlags | TextFormatFlags.WordBreak);
        }
    }

    public class GHtmlPanel : GHtmlLabel
    {
    }
}
