/*
 * Provides a search text box that shows up to five query suggestions in a popup list below it.
 * Each edit records the text and the time. A background worker waits until edits pause for 500 ms,
 * fetches suggestions for the latest text from Google's suggestion service, and fills the list
 * through Invoke on the UI thread. When it completes, the worker either runs again for newer text
 * or shows the popup. Picking a suggestion or pressing Enter raises ItemChosen; each edit raises
 * TextEdited and each key press raises KeyStroke, each subscribed through its Add and Remove pair.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

[ToolboxItem(true)]
public class YoutubeSearchBox : GUserControl
{
    /// <summary>
    /// {0} receives the escaped query text.
    /// </summary>
    private const string SuggestUrlFormat = "http://suggestqueries.google.com/complete/search?ds=yt&client=youtube&hjson=t&cp=1&q={0} - &alt=json";

    /// <summary>
    /// The three handler fields are changed by compare-and-swap in the Add and Remove methods and
    /// are raised directly from the UI handlers.
    /// </summary>
    private EventHandler itemChosen;

    private EventHandler textEdited;

    private KeyEventHandler keyStroke;

    private GListBox suggestionList = new GListBox();

    private PopupWindow suggestionPopup;

    private GControlHost popupHost = new GControlHost();

    /// <summary>
    /// lastEditTime and pendingQuery are written on the UI thread by TextChanged and read on the
    /// worker thread. The worker polls lastEditTime and takes pendingQuery once the pause is over.
    /// </summary>
    private DateTime lastEditTime = DateTime.Now;

    private string pendingQuery = "";

    private BackgroundWorker suggestWorker;

    /// <summary>
    /// Set to true by every edit and to false by Enter; the completion handler shows the popup only
    /// while it is true.
    /// </summary>
    private bool showSuggestions;

    /// <summary>
    /// Turning this off only stops the popup from being shown; lookups still run.
    /// </summary>
    private bool suggestEnabled = true;

    private IContainer components;

    private GTextBox txtKeyWord;

    /// <summary>
    /// Reads the delegate, builds the combined one, and swaps it in only if the field still holds
    /// the value that was read. If another thread changed the field in between, the loop retries
    /// with the new value, so no concurrent subscription is lost. The other Add and Remove methods
    /// follow the same pattern.
    /// </summary>
    public void AddItemChosen(EventHandler handler)
    {
        EventHandler current = this.itemChosen;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.itemChosen, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveItemChosen(EventHandler handler)
    {
        EventHandler current = this.itemChosen;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.itemChosen, remaining, previous);
        }
        while (current != previous);
    }

    public void AddTextEdited(EventHandler handler)
    {
        EventHandler current = this.textEdited;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.textEdited, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveTextEdited(EventHandler handler)
    {
        EventHandler current = this.textEdited;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.textEdited, remaining, previous);
        }
        while (current != previous);
    }

    public void AddKeyStroke(KeyEventHandler handler)
    {
        KeyEventHandler current = this.keyStroke;
        KeyEventHandler previous;
        do
        {
            previous = current;
            KeyEventHandler combined = (KeyEventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<KeyEventHandler>(ref this.keyStroke, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveKeyStroke(KeyEventHandler handler)
    {
        KeyEventHandler current = this.keyStroke;
        KeyEventHandler previous;
        do
        {
            previous = current;
            KeyEventHandler remaining = (KeyEventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<KeyEventHandler>(ref this.keyStroke, remaining, previous);
        }
        while (current != previous);
    }

    public string GetSearchText()
    {
        if (this.txtKeyWord == null)
        {
            return "";
        }
        return this.txtKeyWord.Text;
    }

    /// <summary>
    /// TextChanged is detached while the text is set, so a value set in code starts no lookup and
    /// raises no TextEdited.
    /// </summary>
    public void SetSearchText(string value)
    {
        if (this.txtKeyWord != null)
        {
            this.txtKeyWord.TextChanged -= new EventHandler(this.txtKeyWord_TextChanged);
            this.txtKeyWord.Text = value;
            this.txtKeyWord.TextChanged += new EventHandler(this.txtKeyWord_TextChanged);
        }
    }

    /// <summary>
    /// The text of the search box itself.
    /// </summary>
    public override string Text
    {
        get { return this.GetSearchText(); }
        set { this.SetSearchText(value); }
    }

    public bool GetSuggestEnabled()
    {
        return this.suggestEnabled;
    }

    public void SetSuggestEnabled(bool enabled)
    {
        this.suggestEnabled = enabled;
    }

    public YoutubeSearchBox()
    {
        // InitializeComponent must run first, because it creates txtKeyWord, whose width sizes the
        // popup and whose events are attached below.
        this.InitializeComponent();
        if (this.suggestWorker == null)
        {
            this.suggestWorker = new BackgroundWorker();
        }
        this.suggestWorker.DoWork += new DoWorkEventHandler(this.suggestWorker_DoWork);
        this.suggestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.suggestWorker_RunWorkerCompleted);
        this.suggestWorker.WorkerSupportsCancellation = true;
        this.suggestionList.Dock = DockStyle.Fill;
        this.suggestionList.HotlightBackColor = Color.WhiteSmoke;
        this.suggestionList.MouseCapture = true;
        this.suggestionList.Font = new Font("Tahoma", 11f);
        this.suggestionList.SelectedIndexChanged += new EventHandler(this.suggestionList_SelectedIndexChanged);
        this.popupHost.Dock = DockStyle.Fill;
        this.popupHost.GControls.Add(this.suggestionList);
        this.suggestionPopup = new PopupWindow(this.popupHost);
        this.suggestionPopup.Width = this.txtKeyWord.Width;
        this.suggestionPopup.Height = 100;
        this.suggestionPopup.method_14(false);
        // With AutoClose off, the popup is closed only by the handlers here: on a selection, on
        // Enter, on empty text, on focus loss, or when the form moves.
        this.suggestionPopup.AutoClose = false;
        this.suggestionPopup.method_10(false);
        this.suggestionPopup.method_6(PermissionFlags.Flag524288);
        this.suggestionPopup.method_4(PermissionFlags.Flag524288);
        this.txtKeyWord.KeyDown += new KeyEventHandler(this.txtKeyWord_KeyDown);
        this.txtKeyWord.TextChanged += new EventHandler(this.txtKeyWord_TextChanged);
        this.txtKeyWord.LostFocus += new EventHandler(this.txtKeyWord_LostFocus);
        this.txtKeyWord.SizeChanged += new EventHandler(this.txtKeyWord_SizeChanged);
        base.Load += new EventHandler(this.YoutubeSearchBox_Load);
    }

    private void YoutubeSearchBox_Load(object sender, EventArgs e)
    {
        this.txtKeyWord.PlaceHolderText = ML.GetText("INF_TextSearchPlaceHolderText", "Search Youtube or Paste Youtube URL here to Download MP3");
        if (this.txtKeyWord.FindForm() != null)
        {
            this.txtKeyWord.FindForm().LocationChanged += new EventHandler(this.ParentForm_LocationChanged);
        }
    }

    /// <summary>
    /// The popup is placed at screen coordinates, so it is closed rather than left behind when the
    /// form moves.
    /// </summary>
    private void ParentForm_LocationChanged(object sender, EventArgs e)
    {
        if (this.suggestionPopup.Visible)
        {
            this.suggestionPopup.Close();
        }
    }

    private void txtKeyWord_SizeChanged(object sender, EventArgs e)
    {
        // Keeps the popup the same width as the text box.
        this.suggestionPopup.Width = this.txtKeyWord.Width;
    }

    /// <summary>
    /// If the mouse is inside the popup when focus leaves, the popup stays open, so a click on a
    /// suggestion can still reach the list.
    /// </summary>
    private void txtKeyWord_LostFocus(object sender, EventArgs e)
    {
        Point mousePosition = GControl.MousePosition;
        if (!this.suggestionPopup.Bounds.Contains(mousePosition))
        {
            this.suggestionPopup.Close();
        }
    }

    /// <summary>
    /// A SelectedIndex of -1 is ignored. Setting Text here fires TextChanged, so a lookup for the
    /// chosen text can start before ItemChosen is raised.
    /// </summary>
    private void suggestionList_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.suggestionList.SelectedIndex != -1)
        {
            this.txtKeyWord.Text = this.suggestionList.SelectedItem.ToString();
            if (this.itemChosen != null)
            {
                this.itemChosen(this, new EventArgs());
            }
            this.suggestionPopup.Close();
        }
    }

    /// <summary>
    /// These three helpers are called on the worker thread; they use Invoke to do the list and
    /// popup work on the UI thread and wait for it to finish.
    /// </summary>
    private void ClearSuggestions()
    {
        if (base.InvokeRequired)
        {
            base.Invoke(new YoutubeSearchBox.ClearSuggestionsDelegate(this.ClearSuggestions));
            return;
        }
        this.suggestionList.Items.Clear();
    }

    private void HideSuggestions()
    {
        if (base.InvokeRequired)
        {
            base.Invoke(new YoutubeSearchBox.HideSuggestionsDelegate(this.HideSuggestions));
            return;
        }
        this.suggestionPopup.Close();
    }

    private void AddSuggestion(string suggestion)
    {
        if (base.InvokeRequired)
        {
            base.Invoke(new YoutubeSearchBox.AddSuggestionDelegate(this.AddSuggestion), new object[]
            {
                suggestion
            });
            return;
        }
        this.suggestionList.Items.Add(suggestion);
    }

    /// <summary>
    /// Polls every 200 ms until 500 ms have passed since the last edit. An edit at 0 ms is still
    /// pending at 0, 200 and 400 ms, so fetching starts at about 600 ms. Result holds the query
    /// actually fetched, which the completion handler compares with the current text. An empty
    /// query ends the work without changing the list.
    /// </summary>
    private void suggestWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        while ((DateTime.Now - this.lastEditTime).TotalMilliseconds < 500)
        {
            Thread.Sleep(200);
        }
        e.Result = this.pendingQuery;
        if (string.IsNullOrEmpty((string)e.Result))
        {
            return;
        }
        string[] array = this.FetchSuggestions((string)e.Result);
        // An empty reply hides the popup; a failed fetch (null) only clears the list.
        if (array != null && array.Length <= 0)
        {
            this.HideSuggestions();
        }
        this.ClearSuggestions();
        if (array != null)
        {
            // Adds at most five suggestions and returns after the fifth, so eight results give
            // five items.
            int num = 0;
            string[] array2 = array;
            int i = 0;
            while (i < array2.Length)
            {
                string suggestion = array2[i];
                this.AddSuggestion(suggestion);
                num++;
                if (num < 5)
                {
                    i++;
                    continue;
                }
                return;
            }
        }
    }

    /// <summary>
    /// If the text changed while the worker ran, it runs again for the newer text instead of
    /// showing stale results; this also covers edits made while IsBusy blocked a new start.
    /// Otherwise the popup is placed under the text box in screen coordinates, but only when there
    /// are items, the text is non-empty, the control has focus, and suggestions are both wanted and
    /// enabled.
    /// </summary>
    private void suggestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (e.Error == null && !e.Cancelled && !string.IsNullOrEmpty(this.pendingQuery) && !string.Equals(e.Result as string, this.pendingQuery))
        {
            this.suggestWorker.RunWorkerAsync();
            return;
        }
        if (this.suggestionList.Items.Count > 0 && !string.IsNullOrEmpty(this.pendingQuery) && base.Focused && this.showSuggestions && this.GetSuggestEnabled())
        {
            Point point = base.PointToScreen(this.txtKeyWord.Location);
            this.suggestionPopup.Show(point.X, point.Y + this.txtKeyWord.Height);
        }
    }

    /// <summary>
    /// Each edit restarts the 500 ms pause, because the worker keeps polling lastEditTime. Clearing
    /// the text closes the popup without a lookup.
    /// </summary>
    private void txtKeyWord_TextChanged(object sender, EventArgs e)
    {
        this.showSuggestions = true;
        this.lastEditTime = DateTime.Now;
        this.pendingQuery = this.txtKeyWord.Text;
        if (!string.IsNullOrEmpty(this.pendingQuery))
        {
            // If a lookup is already running, no new one starts; the running one reads
            // pendingQuery after its wait, and starts again on completion if the text changed since.
            if (!this.suggestWorker.IsBusy)
            {
                this.suggestWorker.RunWorkerAsync();
            }
        }
        else
        {
            this.suggestionPopup.Close();
        }
        if (this.textEdited != null)
        {
            this.textEdited(this, e);
        }
    }

    /// <summary>
    /// Returns the suggestions for query, or null on any failure. The reply is parsed as a JSON
    /// array, and its second element is parsed again as an array. The first token of each entry is
    /// taken and stripped of quotes and backslashes at both ends.
    /// </summary>
    public string[] FetchSuggestions(string query)
    {
        string[] array;
        try
        {
            WebClient webClient = new WebClient();
            webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
            string address = string.Format(SuggestUrlFormat, Uri.EscapeDataString(query));
            System.IO.Stream stream = webClient.OpenRead(address);
            System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);
            string s = streamReader.ReadToEnd();
            stream.Close();
            streamReader.Close();
            JArray jArray = JArray.Parse(s);
            jArray = JArray.Parse(jArray[1].ToString());
            char[] trimChars = new char[]
            {
                '\'',
                '"',
                '\\'
            };
            array = new string[jArray.Count];
            int num = 0;
            foreach (JToken jToken in jArray)
            {
                string text = jToken.First.ToString();
                array[num] = text.Trim(trimChars).ToString();
                num++;
            }
        }
        catch (Exception)
        {
            array = null;
        }
        return array;
    }

    /// <summary>
    /// Up and Down move the highlight only while the popup is visible and stay within the list:
    /// from -1, Down selects 0, and Up stops at 0.
    /// </summary>
    private void txtKeyWord_KeyDown(object sender, KeyEventArgs e)
    {
        // The selection handler is detached so moving through the
        // list does not count as choosing an item.
        if (this.suggestionPopup.Visible && e.KeyValue == (int)Keys.Down && this.suggestionList.SelectedIndex < this.suggestionList.Items.Count - 1)
        {
            this.suggestionList.SelectedIndexChanged -= new EventHandler(this.suggestionList_SelectedIndexChanged);
            this.suggestionList.SelectedIndex++;
            this.suggestionList.SelectedIndexChanged += new EventHandler(this.suggestionList_SelectedIndexChanged);
        }
        else if (this.suggestionPopup.Visible && e.KeyValue == (int)Keys.Up && this.suggestionList.SelectedIndex > 0)
        {
            this.suggestionList.SelectedIndexChanged -= new EventHandler(this.suggestionList_SelectedIndexChanged);
            this.suggestionList.SelectedIndex--;
            this.suggestionList.SelectedIndexChanged += new EventHandler(this.suggestionList_SelectedIndexChanged);
        }
        // Enter raises ItemChosen even with nothing selected, and stops the running
        // lookup from reopening the popup.
        if (e.KeyValue == (int)Keys.Enter)
        {
            if (this.suggestionList.SelectedIndex >= 0)
            {
                this.txtKeyWord.Text = this.suggestionList.SelectedItem.ToString();
            }
            if (this.itemChosen != null)
            {
                this.itemChosen(this, new EventArgs());
            }
            this.suggestionPopup.Close();
            // Cleared after the Text assignment above, because that assignment fires TextChanged,
            // which sets it back to true.
            this.showSuggestions = false;
        }
        // KeyStroke is raised for every key, after the handling above.
        if (this.keyStroke != null)
        {
            this.keyStroke(this, e);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.txtKeyWord = new GTextBox();
        base.SuspendLayout();
        this.txtKeyWord.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        this.txtKeyWord.AutoSize = false;
        this.txtKeyWord.Font = new Font("Tahoma", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.txtKeyWord.ForeColor = Color.FromArgb(136, 136, 136);
        this.txtKeyWord.Location = new Point(-2, -2);
        this.txtKeyWord.MaxLength = 500;
        this.txtKeyWord.Name = "txtKeyWord";
        this.txtKeyWord.Padding = new Padding(5, 3, 0, 0);
        this.txtKeyWord.PlaceHolderText = "Search Youtube or Paste Youtube URL here to Download MP3";
        this.txtKeyWord.Size = new Size(381, 29);
        this.txtKeyWord.TabStop = true;
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        this.Font = new Font("Tahoma", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        base.GControls.Add(this.txtKeyWord);
        base.Margin = new Padding(3, 1, 3, 3);
        base.Name = "YoutubeSearchTextBox";
        base.Size = new Size(377, 25);
        base.ResumeLayout(false);
    }

    /// <summary>
    /// Delegate types used by the Invoke calls in the three marshalling helpers.
    /// </summary>
    private delegate void AddSuggestionDelegate(string suggestion);

    private delegate void ClearSuggestionsDelegate();

    private delegate void HideSuggestionsDelegate();
}
