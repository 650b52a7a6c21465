/*
 * A list-view sub-item that draws a skin image centered in its area, using skin state 1 when its
 * parent MediaViewItem is selected and state 0 otherwise. A GControlSkinHelper holds the skin name
 * and state images; its SkinChanged event resizes the item, while ISkinControl.OnSkinChanged
 * clears the helper's cache and repaints.
 */
using System;
using System.Drawing;
using WUL.Ctrls;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist;
using WUL.Forms;
using WUL.Engine;

class SkinnedListViewSubItem : GCustomListViewSubItem, ISkinControl
{
    /// <summary>
    /// 根据皮肤修改信息，及时更新图像
    /// </summary>
    GControlSkinHelper skinHelper;
    public SkinnedListViewSubItem()
    {
        skinHelper = new GControlSkinHelper(this);
        skinHelper.SkinChanged += new EventHandler(skinHelper_SkinChanged);
    }

    void skinHelper_SkinChanged(object sender, EventArgs e)
    {
        AdjustSize();
    }

    #region ISkinControl 成员

    void ISkinControl.OnSkinChanged()
    {
        // The cache is cleared before invalidating, so the repaint loads the states again rather
        // than reusing old images.
        skinHelper.ClearCache();
        Invalidate();
    }

    #endregion

    protected override void OnPaintForeground(SkinPaintEventArgs e)
    {
        base.OnPaintForeground(e);

        PaintSkin(e, ClientRectangle);
    }

    protected void PaintSkin(SkinPaintEventArgs e, Rectangle paintRect)
    {
        // Any parent that is not a MediaViewItem, including none, falls back to state 0.
        MediaViewItem mediaViewItem = this.Parent as MediaViewItem;
        SkinItemState itemState;
        if (mediaViewItem != null)
            itemState = skinHelper.LoadSkinState(mediaViewItem.Selected ? 1 : 0);
        else
            itemState = skinHelper.LoadSkinState(0);

        if (itemState != null)
        {
            // Centering ignores paintRect's location: a width of 100 and a state width of 20 give
            // x = (100 - 20) / 2 = 40.
            Rectangle rectangle = new Rectangle((paintRect.Width - itemState.Width) / 2, (paintRect.Height - itemState.Height) / 2, itemState.Width, itemState.Height);
            itemState.Draw(e.WinGraphics, rectangle, skinHelper.AnimationFrame, 0xff);
        }
    }

    protected override void Dispose(bool disposing)
    {
        skinHelper.Dispose();


        base.Dispose(disposing);
    }

    #region 实现 SkinName 属性

    public string SkinName
    {
        get
        {
            return skinHelper.SkinName;
        }
        set
        {
            skinHelper.SkinName = value;
            Invalidate();
        }
    }
    #endregion
}
