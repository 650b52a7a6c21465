/*
 * Gives ToolStrips a flat look. FlatColorTable makes the begin, middle and end of every gradient
 * the same color, so fills come out solid. It uses three static colors: color_1 for backgrounds,
 * checked and pressed fills, color_2 for selected states, and color_0 for borders.
 * CenteredTextRenderer is built with such a table, so it keeps that coloring. On top of that, it
 * re-centers the text of fixed-size items vertically and tightens the left inset of items that
 * have no image.
 */
using System.Drawing;
using System.Windows.Forms;

public sealed class FlatColorTable : ProfessionalColorTable
{
	public override Color ToolStripGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ToolStripGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	/// <summary>
	/// Checked buttons get a solid color_1 fill and a color_0 border.
	/// </summary>
	public override Color ButtonCheckedGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonCheckedGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonCheckedGradientMiddle
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonCheckedHighlight
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonCheckedHighlightBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	/// <summary>
	/// Pressed buttons share the color_1 fill of checked buttons. Only their color_0 border sets
	/// them apart from the background.
	/// </summary>
	public override Color ButtonPressedBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	public override Color ButtonPressedGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonPressedGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonPressedGradientMiddle
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonPressedHighlight
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ButtonPressedHighlightBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	public override Color ButtonSelectedBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	/// <summary>
	/// Selected buttons take the color_2 tint. CheckSelectedBackground and the selected menu-item
	/// entries below use the same tint.
	/// </summary>
	public override Color ButtonSelectedGradientBegin
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	public override Color ButtonSelectedGradientEnd
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	public override Color ButtonSelectedGradientMiddle
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	public override Color ButtonSelectedHighlight
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	public override Color ButtonSelectedHighlightBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	public override Color CheckBackground
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color CheckPressedBackground
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color CheckSelectedBackground
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	/// <summary>
	/// Both grip colors equal the color_1 strip background, so the grip is drawn in the background
	/// color.
	/// </summary>
	public override Color GripDark
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color GripLight
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	/// <summary>
	/// Menus and menu items are outlined with the same color_0 used for button and tool strip
	/// borders.
	/// </summary>
	public override Color MenuBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	public override Color MenuItemBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	public override Color MenuItemPressedGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color MenuItemPressedGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color MenuItemPressedGradientMiddle
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color MenuItemSelected
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	public override Color MenuItemSelectedGradientBegin
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	public override Color MenuItemSelectedGradientEnd
	{
		get
		{
			return FlatColorTable.color_2;
		}
	}

	public override Color MenuStripGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color MenuStripGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ToolStripPanelGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ToolStripPanelGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ToolStripContentPanelGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ToolStripContentPanelGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ToolStripGradientMiddle
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ImageMarginGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ImageMarginGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ImageMarginGradientMiddle
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ImageMarginRevealedGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ImageMarginRevealedGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ImageMarginRevealedGradientMiddle
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color OverflowButtonGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color OverflowButtonGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color OverflowButtonGradientMiddle
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color RaftingContainerGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color RaftingContainerGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	/// <summary>
	/// SeparatorDark takes the border color while SeparatorLight matches the background, so the
	/// separator shows as one line in color_0.
	/// </summary>
	public override Color SeparatorDark
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	public override Color SeparatorLight
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color StatusStripGradientBegin
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color StatusStripGradientEnd
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	public override Color ToolStripBorder
	{
		get
		{
			return FlatColorTable.color_0;
		}
	}

	public override Color ToolStripDropDownBackground
	{
		get
		{
			return FlatColorTable.color_1;
		}
	}

	// Fields
	private static readonly Color color_0 = Color.FromArgb(207, 219, 228);
	/// <summary>
	/// color_1 is RGB (255, 255, 255), white. It serves every background, gradient, grip, and
	/// checked or pressed fill.
	/// </summary>
	private static readonly Color color_1 = Color.FromArgb(255, 255, 255);
	/// <summary>
	/// color_2, RGB (216, 237, 253), is returned only by selected-state entries.
	/// </summary>
	private static readonly Color color_2 = Color.FromArgb(216, 237, 253);
}

/// <summary>
/// Renders with a professional color table but moves item text itself before drawing it.
/// </summary>
internal sealed class CenteredTextRenderer : ToolStripProfessionalRenderer
{
	public CenteredTextRenderer(ProfessionalColorTable colorTable) : base(colorTable)
	{
	}

	protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
	{
		// The hint is set before the branch, so auto-sized items also draw with SkinForm's default
		// hint.
		e.Graphics.TextRenderingHint = WUL.Forms.SkinForm.DefaultTextRenderingHint;
		// Only fixed-size items asking for vertical centering are repositioned. All other items
		// keep the text rectangle the base renderer computed.
		if (!e.Item.AutoSize && (e.TextFormat & TextFormatFlags.VerticalCenter) == TextFormatFlags.VerticalCenter)
		{
			int num;
			SizeF sizeF = WUL.Forms.GPTextRenderer.MeasureText(e.Graphics, e.Text, e.TextFont);
			Rectangle textRectangle = e.TextRectangle;
			e.TextFormat |= TextFormatFlags.EndEllipsis;
			num = textRectangle.Left;
			// A left edge beyond 10 px on an item without an image is pulled in to 8. For example,
			// a left of 32 becomes 8, while a left of 10 or less is kept.
			if (num > 10 && e.Item.Image == null)
			{
				num = 8;
			}
			// The width is the strip width minus the inset on both sides. The EndEllipsis flag
			// added above truncates text that is too long for it. The y value centers the measured
			// height, so an item 26 high with text 14 high gives y = 6.
			e.TextRectangle = new Rectangle(num, (int)((float)((e.Item.Height - sizeF.Height) / 2f)), e.ToolStrip.Width - num * 2, (int)sizeF.Height);
		}
		base.OnRenderItemText(e);
	}
}
