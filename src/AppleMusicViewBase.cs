// The program's own views: the base of the library views that talk to their presenters through an
// event bus. It runs UI work on the control's thread and tells when the UI language changes.
using System;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

public class AppleMusicViewBase : GUserControl, IEventBus
{
    private readonly TypedEventHub eventHub;

    public AppleMusicViewBase()
    {
        eventHub = new TypedEventHub(this);
        ML.LanguageChanged += OnUiLanguageChanged;
    }

    /// <summary>
    /// Raised when the UI language changes, so the view can reload its texts.
    /// </summary>
    public event EventHandler LanguageChanged;

    public void Subscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler)
    {
        eventHub.Subscribe<T>(eventName, handler);
    }

    public void Unsubscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler)
    {
        eventHub.Unsubscribe<T>(eventName, handler);
    }

    public void Publish<T>(string eventName, T value)
    {
        eventHub.Raise<T>(eventName, value);
    }

    private void OnUiLanguageChanged(object sender, EventArgs e)
    {
        SafeInvoke(delegate
        {
            OnLanguageChanged(EventArgs.Empty);
        });
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ML.LanguageChanged -= OnUiLanguageChanged;
        }
        base.Dispose(disposing);
    }

    protected virtual void OnLanguageChanged(EventArgs e)
    {
        EventHandler handler = LanguageChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }
}
