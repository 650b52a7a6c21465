/*
 * A search box control: a text field plus a download button, with a popup list of up to five
 * suggestions fetched from a web service as the user types. Each edit records the text and the
 * time of the edit, then starts a background worker unless one is already running. The worker
 * waits for a pause in typing, fetches suggestions, and fills the list on the UI thread through
 * Invoke. When it finishes, it either starts again for newer text or shows the popup under the
 * text field. The private events are reached only through the Add/Remove methods.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using WUL.Ctrls;
using WUL.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[ToolboxItem(true)]
public class YoutubeSearchBox2 : GUserControl
{
	/// <summary>
	/// The setter detaches TextChanged around the assignment, so setting Text from code neither
	/// starts a suggestion fetch nor raises TextEdited.
	/// </summary>
	public override string Text
	{
	get
	{
		if (txtKeyWord == null) return "";
		return txtKeyWord.Text;
	}

	set
	{
		if (txtKeyWord != null)
		{
			txtKeyWord.TextChanged -= txtKeyWord_TextChanged;
			txtKeyWord.Text = value;
			txtKeyWord.TextChanged += txtKeyWord_TextChanged;
		}
	}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.txtKeyWord = new WUL.Ctrls.GTextBox();
		this.gPanel1 = new WUL.Ctrls.GPanel();
		this.btnDownload = new WUL.Ctrls.GButton();
		this.gPanel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// txtKeyWord
		// 
		this.txtKeyWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
		| System.Windows.Forms.AnchorStyles.Right)));
		this.txtKeyWord.AutoSize = false;
		this.txtKeyWord.BorderColor = System.Drawing.Color.Transparent;
		this.txtKeyWord.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.txtKeyWord.Dock = System.Windows.Forms.DockStyle.Fill;
		this.txtKeyWord.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.txtKeyWord.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
		this.txtKeyWord.Location = new System.Drawing.Point(3, 3);
		this.txtKeyWord.MaxLength = 500;
		this.txtKeyWord.Name = "txtKeyWord";
		this.txtKeyWord.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
		this.txtKeyWord.PlaceHolderText = "Copy & Paste URL to start downloading";
		this.txtKeyWord.Size = new System.Drawing.Size(474, 35);
		this.txtKeyWord.SkinName = "Edit1";
		this.txtKeyWord.TabStop = true;
		// 
		// gPanel1
		// 
		this.gPanel1.BackgroundSkin = "pnlBk_v80";
		this.gPanel1.GControls.Add(this.txtKeyWord);
		this.gPanel1.Location = new System.Drawing.Point(0, 0);
		this.gPanel1.Name = "gPanel1";
		this.gPanel1.Padding = new System.Windows.Forms.Padding(3);
		this.gPanel1.Size = new System.Drawing.Size(480, 41);
		// 
		// btnDownload
		// 
		this.btnDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnDownload.BackgroundSkin = "BtnDownLoad_v80";
		this.btnDownload.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
		this.btnDownload.Location = new System.Drawing.Point(482, 0);
		this.btnDownload.Name = "btnDownload";
		this.btnDownload.Size = new System.Drawing.Size(136, 41);
		this.btnDownload.TabIndex = 1;
		this.btnDownload.Text = "DownLoad From Youtube";
		this.btnDownload.WordWrap = true;
		// 
		// WebSearchTextBox
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.GControls.Add(this.gPanel1); 
		this.GControls.Add(this.btnDownload);
		this.Name = "WebSearchTextBox";
		this.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
		this.Size = new System.Drawing.Size(620, 41);
		this.gPanel1.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	GPanel gPanel1;
	GButton btnDownload;
	private event EventHandler ItemChosen;

	private event EventHandler TextEdited;

	private event KeyEventHandler SearchKeyDown;

	private System.ComponentModel.IContainer components;
	GTextBox txtKeyWord;
	
	private GListBox suggestionList = new GListBox();

	private GControlHost suggestionHost = new GControlHost();

	private PopupWindow popup;
	
	private BackgroundWorker suggestionWorker;

	/// <summary>
	/// lastTextChange and searchText are written on the UI thread and read by the worker thread.
	/// searchText also tells the completion handler whether the text changed during a fetch.
	/// </summary>
	private DateTime lastTextChange = DateTime.Now;

	private string searchText = "";

	/// <summary>
	/// Set by every edit and cleared by Enter, so a fetch that ends after Enter does not reopen the
	/// popup.
	/// </summary>
	private bool suggestionsWanted;

	private bool popupEnabled = true;

	/// <summary>
	/// {0} receives the keyword after escaping by Uri.EscapeDataString.
	/// </summary>
	private const string SuggestUrlFormat = "http://suggestqueries.google.com/complete/search?ds=yt&client=youtube&hjson=t&cp=1&q={0} - &alt=json";

	public void AddItemChosen(EventHandler handler)
	{
		this.ItemChosen += handler;
	}

	public void RemoveItemChosen(EventHandler handler)
	{
		this.ItemChosen -= handler;
	}

	public void AddTextEdited(EventHandler handler)
	{
		this.TextEdited += handler;
	}

	public void RemoveTextEdited(EventHandler handler)
	{
		this.TextEdited -= handler;
	}

	public void AddKeyDown(KeyEventHandler handler)
	{
		this.SearchKeyDown += handler;
	}

	public void RemoveKeyDown(KeyEventHandler handler)
	{
		this.SearchKeyDown -= handler;
	}

	public bool GetPopupEnabled()
	{
		return this.popupEnabled;
	}

	public void SetPopupEnabled(bool enabled)
	{
		this.popupEnabled = enabled;
	}

	/// <summary>
	/// The worker and the popup must be wired here, before any TextChanged can fire. The popup
	/// starts as wide as the text field, and txtKeyWord_SizeChanged keeps it that way.
	/// </summary>
	public YoutubeSearchBox2()
	{
		this.InitializeComponent();
		if (this.suggestionWorker == null)
		{
			this.suggestionWorker = new BackgroundWorker();
		}
		this.suggestionWorker.DoWork += this.suggestionWorker_DoWork;
		this.suggestionWorker.RunWorkerCompleted += this.suggestionWorker_RunWorkerCompleted;
		this.suggestionWorker.WorkerSupportsCancellation = true;
		this.suggestionList.Dock = DockStyle.Fill;
		this.suggestionList.HotlightBackColor = Color.WhiteSmoke;
		this.suggestionList.MouseCapture = true;
		this.suggestionList.Font = new Font("Tahoma", 11f);
		this.suggestionList.SelectedIndexChanged += this.suggestionList_SelectedIndexChanged;
		this.suggestionHost.Dock = DockStyle.Fill;
		this.suggestionHost.GControls.Add(this.suggestionList);
		this.popup = new PopupWindow(this.suggestionHost);
		this.popup.Width = this.txtKeyWord.Width;
		this.popup.Height = 100;
		this.popup.method_14(false);
		this.popup.AutoClose = false;
		this.popup.method_10(false);
		this.popup.method_6(PermissionFlags.Flag524288);
		this.popup.method_4(PermissionFlags.Flag524288);
		this.txtKeyWord.KeyDown += this.txtKeyWord_KeyDown;
		this.txtKeyWord.TextChanged += this.txtKeyWord_TextChanged;
		this.txtKeyWord.LostFocus += this.txtKeyWord_LostFocus;
		this.txtKeyWord.SizeChanged += this.txtKeyWord_SizeChanged;
		this.Load += new EventHandler(YoutubeSearchBox2_Load);
		btnDownload.Text = ML.GetText("INF_Download", "Download");
	}

	void YoutubeSearchBox2_Load(object sender, EventArgs e)
	{
		this.txtKeyWord.PlaceHolderText = ML.GetText("INF_SearchholdText","Paste URL to download it.");
		// The popup is placed in screen coordinates and does not follow the form, so moving the
		// form closes it.
		if (this.txtKeyWord.FindForm() != null)
		{
			this.txtKeyWord.FindForm().LocationChanged += new EventHandler(ParentForm_LocationChanged);
		}
	}

	void ParentForm_LocationChanged(object sender, EventArgs e)
	{
		if (this.popup.Visible)
		{
			this.popup.Close();
		}
	}

	private void txtKeyWord_SizeChanged(object sender, EventArgs e)
	{
		this.popup.Width = this.txtKeyWord.Width;
	}

	/// <summary>
	/// The popup stays open when the mouse is over it, so a click on a suggestion that takes focus
	/// from the text field still reaches the list.
	/// </summary>
	private void txtKeyWord_LostFocus(object sender, EventArgs e)
	{
		Point position = GControl.MousePosition;
		if (!this.popup.Bounds.Contains(position))
		{
			this.popup.Close();
		}
	}

	/// <summary>
	/// Assigning Text here passes through txtKeyWord_TextChanged, so the chosen text also sets
	/// suggestionsWanted and starts a fetch if the worker is idle.
	/// </summary>
	private void suggestionList_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (this.suggestionList.SelectedIndex != -1)
		{
			this.txtKeyWord.Text = this.suggestionList.SelectedItem.ToString();
			if (this.ItemChosen != null)
			{
				this.ItemChosen(this, new EventArgs());
			}
			this.popup.Close();
		}
	}

	/// <summary>
	/// This method, CloseDropDown and AddItem are called from the worker thread, so each one
	/// re-invokes itself on the UI thread before touching controls.
	/// </summary>
	private void ClearItems()
	{
		if (base.InvokeRequired)
		{
			base.Invoke(new YoutubeSearchBox2.ClearItemsDelegate(this.ClearItems));
			return;
		}
		this.suggestionList.Items.Clear();
	}

	private void CloseDropDown()
	{
		if (base.InvokeRequired)
		{
			base.Invoke(new YoutubeSearchBox2.CloseDropDownDelegate(this.CloseDropDown));
			return;
		}
		this.popup.Close();
	}

	private void AddItem(string text)
	{
		if (base.InvokeRequired)
		{
			base.Invoke(new YoutubeSearchBox2.AddItemDelegate(this.AddItem), new object[]
			{
				text
			});
			return;
		}
		this.suggestionList.Items.Add(text);
	}

	/// <summary>
	/// Runs on the worker thread. It polls every 200 ms on the time since the last edit, then reads
	/// searchText and returns it as e.Result for the completion check. An empty array closes the
	/// popup, and a null one (a failed fetch) still clears the list. At most five items are added:
	/// from eight suggestions, the first five are added and the loop returns.
	/// </summary>
	private void suggestionWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
	{
		while ((DateTime.Now - this.lastTextChange).Milliseconds < 500)
		{
			Thread.Sleep(200);
		}
		e.Result = this.searchText;
		if (string.IsNullOrEmpty((string)e.Result))
		{
			return;
		}
		string[] array = this.FetchSuggestions((string)e.Result);
		if (array != null && array.Length <= 0)
		{
			this.CloseDropDown();
		}
		this.ClearItems();
		if (array != null)
		{
			int num = 0;
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string suggestion = array2[i];
				this.AddItem(suggestion);
				num++;
				if (num >= 5)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Runs on the UI thread. Example: a fetch starts for "ca" while the user types "cat", so
	/// Result "ca" differs from "cat" and the worker runs again. If the fetch failed or was
	/// cancelled, or the text is unchanged, the popup opens just below the text field, but only
	/// when items exist, the text is non-empty, this control has focus, suggestions are wanted and
	/// the popup is enabled.
	/// </summary>
	private void suggestionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (e.Error == null && !e.Cancelled && !string.IsNullOrEmpty(this.searchText) && !string.Equals(e.Result as string, this.searchText))
		{
			this.suggestionWorker.RunWorkerAsync();
			return;
		}
		if (this.suggestionList.Items.Count > 0 && !string.IsNullOrEmpty(this.searchText) && base.Focused && this.suggestionsWanted && this.GetPopupEnabled())
		{
			Point point = base.PointToScreen(this.txtKeyWord.Location);
			this.popup.Show(point.X, point.Y + this.txtKeyWord.Height);
		}
	}

	private void txtKeyWord_TextChanged(object sender, EventArgs e)
	{
		this.suggestionsWanted = true;
		this.lastTextChange = DateTime.Now;
		this.searchText = this.txtKeyWord.Text;
		// Empty text closes the popup instead of fetching.
		if (!string.IsNullOrEmpty(this.searchText))
		{
			// While a fetch is running no new one starts. The running one reads searchText after its
			// wait, and starts again on completion if the text changed since.
			if (!this.suggestionWorker.IsBusy)
			{
				this.suggestionWorker.RunWorkerAsync();
			}
		}
		else
		{
			this.popup.Close();
		}
		if (this.TextEdited != null)
		{
			this.TextEdited(this, e);
		}
	}

	/// <summary>
	/// Returns null on any exception, including network or parse errors. Element 1 of the top-level
	/// JSON array is read as an array of entries. The first token of each entry becomes one
	/// suggestion, with quotes and backslashes trimmed from both ends.
	/// </summary>
	public string[] FetchSuggestions(string keyword)
	{
		try
		{
			WebClient webClient = new WebClient();
			webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
			// A null keyword is sent as an empty query.
			string address = string.Format(SuggestUrlFormat, Uri.EscapeDataString(keyword ?? ""));
			Stream stream = webClient.OpenRead(address);
			StreamReader streamReader = new StreamReader(stream);
			string s = streamReader.ReadToEnd();
			stream.Close();
			streamReader.Close();
			JArray jarray = JArray.Parse(s);
			jarray = JArray.Parse(jarray[1].ToString());
			char[] trimChars = new char[]
			{
				'\'',
				'"',
				'\\'
			};
			string[] array = new string[jarray.Count];
			int num = 0;
			foreach (JToken jtoken in jarray)
			{
				string text = jtoken.First.ToString();
				array[num] = text.Trim(trimChars).ToString();
				num++;
			}
			return array;
		}
		catch (Exception)
		{
		}
		return null;
	}


	/// <summary>
	/// Restores the button skin set in InitializeComponent.
	/// </summary>
	public void ResetButtonSkin(bool value)
	{
		btnDownload.BackgroundSkin = "BtnDownLoad_v80";
	}

	public void SetButtonText(string text)
	{
		this.btnDownload.Text = text;
	}

	public void AddButtonClick(EventHandler handler)
	{
		this.btnDownload.Click += handler;
	}

	public void RemoveButtonClick(EventHandler handler)
	{
		this.btnDownload.Click -= handler;
	}

	public void AddTextBoxClick(EventHandler handler)
	{
		this.txtKeyWord.Click += handler;
	}

	public void RemoveTextBoxClick(EventHandler handler)
	{
		this.txtKeyWord.Click -= handler;
	}

	/// <summary>
	/// Up and Down move the selection with the list handler detached, so browsing does not fill the
	/// text or close the popup. Down stops at the last item and Up at the first. Enter raises
	/// ItemChosen even when nothing is selected. Every key is then forwarded to SearchKeyDown.
	/// </summary>
	private void txtKeyWord_KeyDown(object sender, KeyEventArgs e)
	{
		if (this.popup.Visible && e.KeyValue == (int)Keys.Down && this.suggestionList.SelectedIndex < this.suggestionList.Items.Count - 1)
		{
			this.suggestionList.SelectedIndexChanged -= this.suggestionList_SelectedIndexChanged;
			this.suggestionList.SelectedIndex++;
			this.suggestionList.SelectedIndexChanged += this.suggestionList_SelectedIndexChanged;
		}
		else if (this.popup.Visible && e.KeyValue == (int)Keys.Up && this.suggestionList.SelectedIndex > 0)
		{
			this.suggestionList.SelectedIndexChanged -= this.suggestionList_SelectedIndexChanged;
			this.suggestionList.SelectedIndex--;
			this.suggestionList.SelectedIndexChanged += this.suggestionList_SelectedIndexChanged;
		}
		if (e.KeyValue == (int)Keys.Enter)
		{
			if (this.suggestionList.SelectedIndex >= 0)
			{
				this.txtKeyWord.Text = this.suggestionList.SelectedItem.ToString();
			}
			if (this.ItemChosen != null)
			{
				this.ItemChosen(this, new EventArgs());
			}
			this.popup.Close();
			this.suggestionsWanted = false;
		}
		if (this.SearchKeyDown != null)
		{
			this.SearchKeyDown(this, e);
		}
	}

	/// <summary>
	/// Used with Invoke to run AddItem, ClearItems and CloseDropDown on the UI thread.
	/// </summary>
	private delegate void AddItemDelegate(string text);

	private delegate void ClearItemsDelegate();

	private delegate void CloseDropDownDelegate();
}
