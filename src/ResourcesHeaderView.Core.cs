// The other half of ResourcesHeaderView: the buttons that the playlist presenter shows or hides,
// adding a folder, choosing the export target, and clearing the search box.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

public partial class ResourcesHeaderView
{
    /// <summary>
    /// Delete: shown in the library and user playlists, enabled with a selection.
    /// </summary>
    public object method_4()
    {
        return this.btnDelete;
    }

    /// <summary>
    /// Burn: hidden for the protected (DRM) songs.
    /// </summary>
    public object method_5()
    {
        return this.btnBurnCD;
    }

    /// <summary>
    /// Export: enabled with a selection.
    /// </summary>
    public object method_6()
    {
        return this.btnExport;
    }

    /// <summary>
    /// The split line, never shown.
    /// </summary>
    public object method_7()
    {
        return this.imgSplitLine;
    }

    /// <summary>
    /// Car playlist: shown in the user's own playlists only.
    /// </summary>
    public object method_8()
    {
        return this.btnCreateCarPlaylist;
    }

    /// <summary>
    /// Add: hidden in the built-in and smart playlists.
    /// </summary>
    public object method_9()
    {
        return this.btnAddMedia;
    }

    /// <summary>
    /// Clean up: shown in the library only.
    /// </summary>
    public object method_10()
    {
        return this.plCleanUp;
    }

    /// <summary>
    /// An export target was chosen: a device (in the item's Tag) or a folder of this computer.
    /// </summary>
    private void method_11(object sender, EventArgs e)
    {
        Device3 device = ((ToolStripItem)sender).Tag as Device3;
        if (device != null)
        {
            this.Publish("AddToSelectedItemsDevice", device);
            return;
        }
        using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = ML.GetText("INF_iTunesHeaderMenuExportToPC", "Export to My computer") })
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this.Publish("RequestExportFileToPc", dialog.SelectedPath);
            }
        }
    }

    /// <summary>
    /// Add Folder: every file under the chosen folder that Add File would offer for this list is asked to be added.
    /// </summary>
    private void toolStripMenuItem_5_Click(object sender, EventArgs e)
    {
        DataCollectLogger.LogEmptyEvent("Music_Add");
        using (FolderBrowserDialog dialog = new FolderBrowserDialog())
        {
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            string[] files = Directory.GetFiles(dialog.SelectedPath, "*.*", SearchOption.AllDirectories)
                .Where(f => ITunesMediaUtil.OffersFile(this.categoryKind, f)).ToArray();
            if (files.Length > 0)
            {
                this.Publish("RequestAddFiles", files);
            }
        }
    }

    public void ClearSearch(object sender, ValueEventArgs<string> e)
    {
        ((GControl)this.ricSearch).Text = string.Empty;
    }
}
