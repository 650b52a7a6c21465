/*
 * Shows one page per playlist tree node inside a page control, caching each node's controller so
 * that returning to a node reuses its page. ShowResourcePage fetches or builds the controller,
 * activates its view and applies the current search text. It also marks the page busy when item
 * counts differ, and can add the user's selected playlists and apply indices. The other public
 * methods forward adds, search text, refresh and header clicks to the controller shown last.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Ctrls.Drawing2D;

using NewTunesGo.iTunesLibraryManager.Views;
using WUL.Ctrls.Native;
using WUL.Utilities;
using System.ComponentModel;
using System.Diagnostics;

namespace NewTunesGo.iTunesLibraryManager
{
    [System.ComponentModel.ToolboxItem(true)]
    public class iTunesResourcesMainForm : WUL.Ctrls.GUserControl
    {
        /// <summary>
        /// Keyed by node equality, so a new node equal to a cached one reuses that page.
        /// </summary>
        private Dictionary<PlaylistTreeNode, ITunesResourcesMainController> iTunesResDic = new Dictionary<PlaylistTreeNode, ITunesResourcesMainController>();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.iTunesResourcesNavigateControl = new WUL.Ctrls.GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.iTunesResourcesNavigateControl)).BeginInit();
            this.SuspendLayout();
            // 
            // iTunesResourcesNavigateControl
            // 
            this.iTunesResourcesNavigateControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.iTunesResourcesNavigateControl.Location = new System.Drawing.Point(0, 0);
            this.iTunesResourcesNavigateControl.Name = "iTunesResourcesNavigateControl";
            this.iTunesResourcesNavigateControl.Size = new System.Drawing.Size(1578, 738);
            this.iTunesResourcesNavigateControl.TabStop = false;
            // 
            // iTunesResourcesMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.iTunesResourcesNavigateControl);
            this.Name = "iTunesResourcesMainForm";
            this.Size = new System.Drawing.Size(1578, 738);
            ((System.ComponentModel.ISupportInitialize)(this.iTunesResourcesNavigateControl)).EndInit();
            this.ResumeLayout(false);

        }

        public iTunesResourcesMainForm(WUL.Ctrls.GUserControl guserControl_0)
        {
            InitializeComponent();
            owner = guserControl_0;
        }

        public void ShowResourceNode(PlaylistTreeNode libNode, bool useSelection)
        {
            this.ShowResourcePage(libNode, useSelection, null);
        }

        public void ShowResourcePage(PlaylistTreeNode libNode, bool useSelection, List<int> indices)
        {
            // Set to the last node passed in, even when its page comes from the cache.
            this.AssociatedNode = libNode;
            if (this.iTunesResDic.ContainsKey(libNode))
            {
                this.currentResController = (this.iTunesResDic[libNode]);
            }
            else
            {
                MethodInvoker method = null;
                if (method == null)
                {
                    method = delegate
                    {
                        this.currentResController = new ITunesResourcesMainController(new TrackListModel(libNode.Playlist), new iTunesResourcesMainPage(), libNode);
                        this.iTunesResourcesNavigateControl.Pages.Add((WUL.Ctrls.GControl)this.currentResController.GetView());
                    };
                }
                // The dictionary add reads currentResController right after SafeInvoke, so it
                // relies on the delegate having run by the time the call returns.
                base.SafeInvoke(method);
                iTunesResDic.Add(libNode, currentResController);
                Trace.WriteLine("=>iTunesResourcesMainForm ShowResPage(node)");
                Trace.Flush();

                // A new page is flagged busy at once, then the thread sleeps 50 ms before
                // activation.
                this.currentResController.OnBusyChanged(true);
                System.Threading.Thread.Sleep(50);
            }

            this.iTunesResourcesNavigateControl.ActivePage = (WUL.Ctrls.GControl)this.currentResController.GetView();
            // The list opened shows what the top bar's search box holds, else what its own header's box holds.
            this.currentResController.ApplySearchText(string.IsNullOrEmpty(this.searchText) ? this.currentResController.HeaderView().SearchText : this.searchText);
            // A mismatch between the node's item count and the model's count marks an already
            // cached page busy again. The count the page was loaded with is on the node it was made
            // for, which a rebuilt playlist tree has replaced with a new one.
            if (this.iTunesResDic.Keys.First(libNode.Equals).ItemCount != this.currentResController.GetModel().Playlist().method_24())
            {
                this.currentResController.OnBusyChanged(true);
            }
			if (useSelection)
			{
				// Playlist ids chosen by the user are added as if dropped onto this control; a
				// null result adds nothing.
				string[] playlistIds = ITunesMediaUtil.smethod_0(CategoryKind.UserSelectionOfPlaylist);
				if (playlistIds != null)
				{
					this.currentResController.AddFilesFromDrop(this, playlistIds);
				}
			}
            // Null and empty index lists both skip method_35.
            if (indices != null && indices.Count > 0)
            {
                this.currentResController.method_35(indices);
            }
        }

        /// <summary>
        /// ShowResourcePage must have run first, since currentResController is used here without a
        /// null check.
        /// </summary>
        public void ApplyItems(System.Collections.ICollection ids, string path, Device3 sourceDevice)
        {
            this.currentResController.QueueOrAddFiles(ids, sourceDevice, path);
        }

        /// <summary>
        /// The text is kept even with no page shown, so the next ShowResourcePage applies it
        /// instead of the header's own box text.
        /// </summary>
        public void ApplySearchText(string text)
        {
            this.searchText = text;
            if (this.currentResController != null)
            {
                this.currentResController.ApplySearchText(text);
            }
        }

        /// <summary>
        /// Only flags the current page busy; with no page shown it does nothing.
        /// </summary>
        public void RefreshResource()
        {
            if (this.currentResController != null)
            {
                this.currentResController.OnBusyChanged(true);
            }
        }

        /// <summary>
        /// Clicks a button of the shown page's header (method_9 Add, method_6 Export, method_4
        /// Delete), so that the header's own handler runs; a disabled button does nothing.
        /// </summary>
        public void ClickHeaderButton(System.Func<ResourcesHeaderView, object> button)
        {
            // The selector's result is cast to GButton, so it must return one of the header's
            // buttons.
            if (this.currentResController != null)
            {
                ((WUL.Ctrls.GButton)button(this.currentResController.HeaderView())).PerformClick();
            }
        }

        private WUL.Ctrls.GPageControl iTunesResourcesNavigateControl;
        private WUL.Ctrls.GUserControl owner;
        private PlaylistTreeNode AssociatedNode;
        private System.ComponentModel.IContainer components;
        private ITunesResourcesMainController currentResController;

        /// <summary>
        /// Last value from ApplySearchText; null or empty lets each page keep its header's search
        /// text.
        /// </summary>
        private string searchText;
    }
}
