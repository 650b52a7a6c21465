using System;
using System.Reflection;
using System.Windows.Forms;
using NewTunesGo.iTunesLibraryManager.Models;
using NewTunesGo.iTunesLibraryManager.Views;
using WUL.Ctrls;

public partial class TrackArtworkPresenter : PresenterBase<TrackModel, iTunesResourcesImageViewItem>
{
     /// <summary>
     /// Binds one track model to one cover tile; all wiring to the view happens in OnBound and is
     /// undone in OnUnbound.
     /// </summary>
     public TrackArtworkPresenter(TrackModel model, iTunesResourcesImageViewItem view) : base(model, view)
     {
     }

     protected override void OnBound()
     {
          this.GetView().Subscribe<string>("RequestPreArtwork", new EventHandler<ValueEventArgs<string>>(this.OnRequestPreArtwork));
          this.GetView().Subscribe<string>("RequestNextArtwork", new EventHandler<ValueEventArgs<string>>(this.OnRequestNextArtwork));
          this.GetView().Subscribe<bool>("SelectItemChanged", new EventHandler<ValueEventArgs<bool>>(this.OnSelectItemChanged));
          this.GetView().Subscribe<string>("AddArtwork", new EventHandler<ValueEventArgs<string>>(this.OnAddArtwork));
     }

     /// <summary>
     /// Each Unsubscribe must name the same event string and type argument as in OnBound, or the
     /// handler stays attached after unbinding.
     /// </summary>
     protected override void OnUnbound()
     {
          this.GetView().Unsubscribe<string>("RequestPreArtwork", new EventHandler<ValueEventArgs<string>>(this.OnRequestPreArtwork));
          this.GetView().Unsubscribe<string>("RequestNextArtwork", new EventHandler<ValueEventArgs<string>>(this.OnRequestNextArtwork));
          this.GetView().Unsubscribe<bool>("SelectItemChanged", new EventHandler<ValueEventArgs<bool>>(this.OnSelectItemChanged));
          this.GetView().Unsubscribe<string>("AddArtwork", new EventHandler<ValueEventArgs<string>>(this.OnAddArtwork));
     }

     internal void Refresh()
     {
          this.OnModelAttached();
     }

     private void OnAddArtwork(object sender, ValueEventArgs<string> e)
     {
          // The chosen file is appended, so the list is never empty afterwards and the count check
          // below always passes here.
          this.GetModel().WrapperObj.LoadArtworkPaths().Add(e.GetValue());
          if (this.GetModel().WrapperObj.LoadArtworkPaths().Count > 0)
          {
               // The tile shows the first path in the list, not the one just added, unless the
               // list was empty before.
               this.GetView().FileName = this.GetModel().WrapperObj.LoadArtworkPaths()[0];
               // Raised after the path is stored, so receivers see the model with the new artwork
               // already in its list.
               base.Publish<TrackModel>("AddedNewArtWark", this.GetModel());
               this.GetView().RedrawItem();
          }
     }

     private void OnSelectItemChanged(object sender, ValueEventArgs<bool> e)
     {
          if (e.GetValue())
          {
               base.Publish<TrackModel>("AddSelectItem", this.GetModel());
          }
          else
          {
               base.Publish<TrackModel>("DeleteSelectItem", this.GetModel());
          }
     }

     private void OnRequestPreArtwork(object sender, ValueEventArgs<string> e)
     {
          // The index travels in a small holder object so the deferred SafeInvoke call reads the
          // value computed here.
          var closure = new ArtworkAtIndex();
          closure.presenter = this;
          // A path not in the list (for example the default cover) gives -1 and the request is
          // ignored.
          closure.ArtworkIndex = this.GetModel().WrapperObj.LoadArtworkPaths().IndexOf(e.GetValue());
          if (closure.ArtworkIndex != -1)
          {
               // Steps one back; on reaching index 0 there is no earlier cover, so Previous hides
               // and Next shows. From index 3 this loads index 2 and leaves both buttons as they
               // are.
               if ((closure.ArtworkIndex = closure.ArtworkIndex - 1) == 0)
               {
                    iTunesResourcesImageViewItem _this = this.GetView();
                    _this.SafeInvoke(new MethodInvoker(this.HidePreButton));
                    iTunesResourcesImageViewItem iTunesResourcesImageViewItem2 = this.GetView();
                    iTunesResourcesImageViewItem2.SafeInvoke(new MethodInvoker(this.ShowNextButton));
               }
               iTunesResourcesImageViewItem iTunesResourcesImageViewItem3 = this.GetView();
               iTunesResourcesImageViewItem3.SafeInvoke(new MethodInvoker(closure.ShowArtwork));
          }
     }

     private void OnRequestNextArtwork(object sender, ValueEventArgs<string> e)
     {
          var closure = new ArtworkAtIndexWithPreButton();
          closure.presenter = this;
          // Same lookup as the Previous request; -1 means the shown file is not in the list.
          closure.ArtworkIndex = this.GetModel().WrapperObj.LoadArtworkPaths().IndexOf(e.GetValue());
          if (closure.ArtworkIndex != -1)
          {
               // Steps one forward; with 4 paths, moving from index 2 to 3 reaches Count - 1 and
               // hides Next.
               if ((closure.ArtworkIndex = closure.ArtworkIndex + 1) == (this.GetModel().WrapperObj.LoadArtworkPaths().Count - 1))
               {
                    iTunesResourcesImageViewItem iTunesResourcesImageViewItem = this.GetView();
                    iTunesResourcesImageViewItem.SafeInvoke(new MethodInvoker(this.HideNextButton));
               }
               iTunesResourcesImageViewItem iTunesResourcesImageViewItem2 = this.GetView();
               // Moving forward always leaves an earlier cover, so this callback also shows
               // Previous.
               iTunesResourcesImageViewItem2.SafeInvoke(new MethodInvoker(closure.ShowArtworkWithPreButton));
          }
     }

     protected override void OnModelAttached()
     {
          // Text and ID are set on the calling thread; only the button and skin reset goes through
          // SafeInvoke.
          this.GetView().Text = this.GetModel().Name;
          this.GetView().ID = this.GetModel().ID;
          this.GetView().SafeInvoke(new MethodInvoker(this.ResetView));
     }

     /// <summary>
     /// Starts a cover search when busy state changes, unless one for this presenter is still
     /// running or waiting.
     /// </summary>
     internal override void OnBusyChanged(bool busy)
     {
          base.OnBusyChanged(busy);
          if (this.artworkTask != null && (this.artworkTask.State == ZALRELIN.TaskManagement.TaskState.Running ||
                                           this.artworkTask.State == ZALRELIN.TaskManagement.TaskState.Waiting))
          {
               return;
          }
          // A new task replaces the field, so StopArtworkSearch only cancels the latest task.
          this.artworkTask = new ArtworkQueryTask(this.GetModel().Artist, this.GetModel().Album, this.GetModel().Name,
               AppUtil.ArtworkCacheDirectory(), this.GetModel().OriginalObj.GetId(), 3, false, true);
          this.artworkTask.Completed += new CompletedEventHandler(this.OnArtworkTaskCompleted);
          TaskManager.Instance.GetTasks().AddItem(this.artworkTask);
          this.artworkTask.Start();
     }

     internal void StopArtworkSearch()
     {
          if (this.artworkTask != null)
          {
               this.artworkTask.Cancel();
          }
     }

     private void HidePreButton()
     {
          this.GetView().PreBtn.Visible = false;
     }

     private void ShowNextButton()
     {
          this.GetView().NextBtn.Visible = true;
     }

     private void HideNextButton()
     {
          this.GetView().NextBtn.Visible = false;
     }

     private void ResetView()
     {
          iTunesResourcesImageViewItem _this = this.GetView();
          _this.NextBtn.Visible = false;
          _this.PreBtn.Visible = false;
          _this.SetSelected(false);
          // An empty skin clears the cover set by ShowAddArtworkPlaceholder, so a click no longer
          // opens the file dialog.
          _this.CoverSkin = "";
     }

     private void ShowNextButtonOnTop()
     {
          this.GetView().NextBtn.Visible = true;
          this.GetView().NextBtn.BringToFront();
     }

     private void ShowAddArtworkPlaceholder()
     {
          iTunesResourcesImageViewItem _this = this.GetView();
          // The click handler in the view checks for this exact skin name before it offers the
          // file dialog.
          _this.CoverSkin = "ArtworkBackgroupImage";
          this.GetView().RedrawItem();
     }

     private sealed class ArtworkAtIndex
     {
          public int ArtworkIndex;

          public TrackArtworkPresenter presenter;

          public void ShowArtwork()
          {
               this.presenter.GetView().LoadArtwork(this.presenter.GetModel().WrapperObj.LoadArtworkPaths()[this.ArtworkIndex]);
          }
     }

     private sealed class ArtworkAtIndexWithPreButton
     {
          public int ArtworkIndex;

          public TrackArtworkPresenter presenter;

          public void ShowArtworkWithPreButton()
          {
               this.presenter.GetView().PreBtn.Visible = true;
               this.presenter.GetView().LoadArtwork(this.presenter.GetModel().WrapperObj.LoadArtworkPaths()[this.ArtworkIndex]);
          }
     }
}
