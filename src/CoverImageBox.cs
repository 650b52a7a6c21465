/*
 * Draws a selectable image box with a skinned frame and insets its client area by a configurable
 * border. The frame comes from the current skin's state for focused or unfocused display, with a
 * plain border when the skin has no such state. The caption and index are stored here for callers
 * and are not used in drawing.
 */
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Engine;
using WUL.Forms;

public partial class CoverImageBox : GImage
{
    private GSmartSkinHelper skinHelper;
    private string caption;
    /// <summary>
    /// Used on every side by GetClientRectangle, so the client area shrinks by twice this value in
    /// each dimension.
    /// </summary>
    public int BorderWidth = 2;
    /// <summary>
    /// Starts at -1 until a caller assigns a position with SetIndex.
    /// </summary>
    private int index = -1;

    public CoverImageBox()
    {
        this.skinHelper = new GSmartSkinHelper(this, base.SkinName);
        base.CanSelect = true;
    }

    protected override void OnPaintBackground(SkinPaintEventArgs e)
    {
        base.OnPaintBackground(e);
        this.DrawFrame(e);
    }

    public override Rectangle GetClientRectangle()
    {
        // For example, a 100x80 box with BorderWidth 2 gives (2, 2, 96, 76).
        return new Rectangle(this.BorderWidth, this.BorderWidth, base.Width - (this.BorderWidth * 2), base.Height - (this.BorderWidth * 2));
    }

    private void DrawFrame(SkinPaintEventArgs e)
    {
        // Copied again on each paint so a SkinName changed after construction is still used by the
        // helper.
        this.skinHelper.SkinName = base.SkinName;
        Rectangle rect = new Rectangle(0, 0, base.Width, base.Height);
        SkinItemState state = null;
        // Skin state 2 is used while focused and state 0 otherwise.
        if (this.Focused)
        {
            state = this.skinHelper.LoadSkinState(2);
        }
        else
        {
            state = this.skinHelper.LoadSkinState(0);
        }
        if (state != null)
        {
            state.Draw(e.WinGraphics, rect);
        }
        else
        {
            // If the skin provides no state, a solid WindowFrame line is drawn along the control's
            // outer edge instead.
            ControlPaint.DrawBorder(e.Graphics, rect, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
        }
    }

    public string GetCaption()
    {
        return this.caption;
    }

    public void SetCaption(string value)
    {
        this.caption = value;
    }

    public int GetIndex()
    {
        return this.index;
    }

    public void SetIndex(int value)
    {
        this.index = value;
    }
}
