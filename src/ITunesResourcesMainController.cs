/*
 * Drives one iTunes playlist page: a header presenter raises toolbar commands, a list controller
 * shows the tracks, and a right-hand panel holds one tag editor per track. OnModelAttached wires
 * header and list events by name to the handlers here, which open modal dialogs or tasks and often
 * request a reload afterwards. A reload goes through OnBusyChanged, which drops every cached
 * editor, sets isReloading and builds a BackgroundTask around CompleteLoad. Its completion,
 * OnReloadCompleted, clears the flag and replays any file request queued during the reload. The
 * editor panel slides open and shut, and isAnimating lets only one such animation run at a time.
 */
using NewTunesGo;
using NewTunesGo.iTunesLibraryManager.Models;
using NewTunesGo.iTunesLibraryManager.Views;
using NewTunesGo.MessageBoxes;
using NewTunesGo.Models;
using NewTunesGo.Share;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Animation;
using WUL.ComponentModel;
using WUL.Ctrls;
using WUL.Ctrls.Comp;
using WUL.FileSystem;
using WUL.Localization;
using WUL.WinForm;
using WUL.WinForm.SPanel;
using WUL.Zip;
using Syromex.Collection.LinkedList;
using Syromex.Config;
using Syromex.Controls;
using Syromex.Controls.TransitionEffects;
using Syromex.iTunes;
using ZALRELIN.UI.Main;
using NewTunesGo.Logs;
using WMD.Common.Event;
using NewTunesGo.Tasks;
using TunesGo.Lib.Compoment.MessageBoxes;

public partial class ITunesResourcesMainController : PresenterBase<TrackListModel, iTunesResourcesMainPage>
{
	/// <summary>
	/// Tree node for this playlist; the page turns on its playing indicator and writes the track
	/// count back to it after each reload.
	/// </summary>
	private PlaylistTreeNode playlistNode;

	private ITunesResourceListController listController;

	private PlaylistPresenter headerPresenter;

	/// <summary>
	/// Editor currently shown in the right panel, either reused from objectMap or newly built.
	/// </summary>
	private MediaInfoEditController editController;

	/// <summary>
	/// Cached editors keyed by track ID, so reselecting a track reuses its editor page instead of
	/// adding another; emptied on every reload.
	/// </summary>
	private Dictionary<int, MediaInfoEditController> objectMap = new Dictionary<int, MediaInfoEditController>();

	/// <summary>
	/// A save in any page's editor reaches every page's list, so each shows the saved tags.
	/// </summary>
	private static event EventHandler<ValueEventArgs<NewTunesGo.iTunesLibraryManager.Models.TrackModel>> MediaInfoSaved;

	/// <summary>
	/// True from the start of a panel animation until its storyboard completes; AnimatePanel
	/// ignores any call made while it is set.
	/// </summary>
	private bool isAnimating;

	/// <summary>
	/// ID of the track last opened in the editor, or -1 before any; after a reload the list scrolls
	/// back to it if the panel is still visible.
	/// </summary>
	private int editingTrackId = -1;

	/// <summary>
	/// File request received while a reload was running; only the latest is held, so a second
	/// request during one reload replaces the first.
	/// </summary>
	private PendingFileRequest pendingRequest;

	/// <summary>
	/// Set by OnBusyChanged when a reload starts and cleared in OnReloadCompleted; while set,
	/// QueueOrAddFiles queues its request instead of sending it.
	/// </summary>
	private bool isReloading;

	public ITunesResourcesMainController(TrackListModel model, iTunesResourcesMainPage page, PlaylistTreeNode node)
		: base(model, page)
	{
		playlistNode = node;
	}

	protected override void OnModelAttached()
	{
		// Assigned inside the SafeInvoke delegate below, so it is declared here for the delegate
		// to capture.
		ITunesResourcesListView listView = null;
		headerPresenter = new PlaylistPresenter(GetModel(), new ResourcesHeaderView(GetModel().ItemSource()));
		// Header and list both route DeleteSelectedItem and RequestExportFileToPc to the same
		// handlers, so toolbar and list commands behave alike.
		headerPresenter.Subscribe<string>("DeleteSelectedItem", OnDeleteSelectedItem);
		headerPresenter.Subscribe<string>("FixMediaInfo", OnFixMediaInfo);
		headerPresenter.Subscribe<string>("OnekeyOrganize", OnOnekeyOrganize);
		headerPresenter.Subscribe<string>("ScanAppleMusic", OnScanAppleMusic);
		headerPresenter.Subscribe<string>("FixArtwork", OnFixArtwork);
		headerPresenter.Subscribe<string>("Cleanup", OnCleanup);
		headerPresenter.Subscribe<string>("CleanMissingTrack", OnCleanMissingTrack);
		headerPresenter.Subscribe<string>("CleanDuplicateTrack", OnCleanDuplicateTrack);
		headerPresenter.Subscribe<bool>("RequestChangeViewModel", OnChangeViewModeRequested);
		headerPresenter.Subscribe<string[]>("RequestAddFiles", OnAddFilesRequested);
		headerPresenter.Subscribe<string>("RequestRefresh", OnRefreshRequested);
		headerPresenter.Subscribe<string>("RequestAddOneFile", OnAddOneFileRequested);
		headerPresenter.Subscribe<string>("RequestExportFileToPc", OnExportToPcRequested);
		headerPresenter.Subscribe<Device3>("AddToSelectedItemsDevice", OnAddToDeviceRequested);
		headerPresenter.GetView().Subscribe<string>("ShareSelectedSongs", OnShareSelectedSongs);
		headerPresenter.GetView().Subscribe<string>("SharePlaylist", OnSharePlaylist);
		headerPresenter.GetView().Dock = DockStyle.Fill;
		GetView().TopView.GControls.Add(headerPresenter.GetView());
		// The list view and its controller are built inside SafeInvoke; the subscriptions after
		// this block rely on listController having been assigned there.
		GetView().SafeInvoke(delegate
		{
			listView = new ITunesResourcesListView(GetModel().ItemSource(), GetModel().Playlist());
			listController = new ITunesResourceListController(GetModel(), listView);
			listController.GetView().Dock = DockStyle.Fill;
			listController.GetView().ViewMode(View.Details);
			GetView().ContextView.GControls.Add(listController.GetView());
		});
		listController.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("RequesEditMediaInfo", OnEditMediaInfoRequested);
		listController.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("SelectIndexChanged", OnSelectedIndexChanged);
		listController.Subscribe<string>("DeleteSelectedItem", OnDeleteSelectedItem);
		listController.Subscribe<string>("CloseEditMediaPanel", OnCloseEditPanelRequested);
		listController.Subscribe<string>("RequestExportFileToPc", OnExportToPcRequested);
		listController.GetView().Subscribe<string[]>("RequestAddFiles", OnAddFilesRequested);
		listController.GetView().Subscribe<string>("PlaySelectItem", OnPlaySelectItem);
		// Search is wired both ways: header text filters the list, and the list's ClearSearchInfo
		// empties the header's search box.
		headerPresenter.GetView().Subscribe<string>("Search", listController.OnSearchTextChanged);
		listController.Subscribe<string>("ClearSearchInfo", headerPresenter.GetView().ClearSearch);
		// Subscribes this page's list to the shared static event, so saves made in any page's
		// editor reach it.
		MediaInfoSaved += listController.OnMediaInfoUpdated;
	}

	private void OnPlaySelectItem(object sender, ValueEventArgs<string> e)
	{
		playlistNode.PlayingVisible = true;
	}

	private void OnEditMediaInfoRequested(object sender, ValueEventArgs<NewTunesGo.iTunesLibraryManager.Models.TrackModel> e)
	{
		// Recorded before the editor is chosen so OnReloadCompleted can scroll back to this track.
		editingTrackId = e.GetValue().ID;
		if (objectMap.ContainsKey(e.GetValue().ID))
		{
			editController = objectMap[e.GetValue().ID];
			// A cached editor is reused and asked to reload rather than rebuilt.
			editController.OnBusyChanged(true);
		}
		else
		{
			GetView().SafeInvoke(delegate
			{
				// The track's file name is reset to null before a new editor is built from the
				// track.
				e.GetValue().WrapperObj.SetFileName(null);
				editController = new MediaInfoEditController(e.GetValue(), new MediaInfoEditView());
				editController.GetView().Dock = DockStyle.Fill;
				// Laid out for 521 pixels, more than the room above the player bar: it scrolls to its buttons.
				editController.GetView().AutoScroll = true;
				editController.Subscribe<string>("RequstHideEditId3Panel", OnHideEditPanelRequested);
				editController.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("AutoFixMediaInfoBegin", listController.OnFixMediaInfoStarted);
				editController.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("AutoFixMediaInfoSuccess", listController.OnFixMediaInfoSucceeded);
				editController.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("AutoFixMediaInfoFailed", listController.OnFixMediaInfoFailed);
				editController.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("UndoMediaInfo", listController.OnEditId3Requested);
				// Forwards this editor's save to the static MediaInfoSaved event, which every
				// subscribed page list receives.
				editController.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("MediaEditSaveInfoDone", (s, args) => MediaInfoSaved(s, args));
				GetView().MediaEditPages.Pages.Add(editController.GetView());
				objectMap.Add(e.GetValue().ID, editController);
			});
		}
		// Runs after the editor is chosen or built above, since it reads editController to pick
		// the active page.
		GetView().SafeInvoke(delegate
		{
			GetView().MediaEditeActicPage = editController.GetView();
			Size maximumSize = GetView().RightView.MaximumSize;
			int width = maximumSize.Width;
			// Animates only when the panel is hidden or narrower than its maximum; an opening
			// animation restarts from width 0, so a half-open panel snaps shut and reopens.
			if (GetView().RightView.Width != width || !GetView().RightView.Visible)
			{
				AnimatePanel(GetView().RightView);
			}
		});
	}

	/// <summary>
	/// Storyboard completion: a panel that ended at width 0 or less is hidden, and the animation
	/// guard is released so later calls can animate.
	/// </summary>
	private void OnPanelAnimationCompleted(object sender, EventArgs e)
	{
		if (GetView().RightView.Width <= 0)
		{
			GetView().RightView.Visible = false;
		}
		isAnimating = false;
	}

	/// <summary>
	/// Animates width between 0 and the panel's maximum width and opacity between 0 and 1 together,
	/// both over 250 ms at frame rate 25; show picks the direction. A call made while isAnimating
	/// is set does nothing, so a hide requested during an opening animation is dropped.
	/// </summary>
	private void AnimatePanel(GControl panel, bool show = true)
	{
		if (!isAnimating)
		{
			isAnimating = true;
			double duration = 250.0;
			double frameRate = 25.0;
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			doubleAnimation.Duration = new WUL.Animation.Duration(TimeSpan.FromMilliseconds(duration));
			doubleAnimation.FrameRate = frameRate;
			if (show)
			{
				// The starting width is set on RightView, not on panel; every caller here passes
				// RightView, so the two are the same control.
				GetView().RightView.Width = 0;
				doubleAnimation.FromValue = 0.0;
				doubleAnimation.ToValue = panel.MaximumSize.Width;
			}
			else
			{
				GetView().RightView.Width = panel.MaximumSize.Width;
				doubleAnimation.ToValue = 0.0;
				doubleAnimation.FromValue = panel.MaximumSize.Width;
			}
			// The panel must be visible for the width and fade to show, including when it is about
			// to close.
			if (!panel.Visible)
			{
				panel.Visible = true;
			}
			doubleAnimation.PropertySetter = new DoublePropertySetter(panel, delegate(object target, double value)
			{
				GControl gControl = (GControl)target;
				gControl.Width = (int)value;
			});
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(doubleAnimation);
			DoubleAnimation doubleAnimation2 = new DoubleAnimation();
			doubleAnimation2.Duration = new WUL.Animation.Duration(TimeSpan.FromMilliseconds(duration));
			doubleAnimation2.FrameRate = frameRate;
			if (show)
			{
				doubleAnimation2.FromValue = 0.0;
				doubleAnimation2.ToValue = 1.0;
			}
			else
			{
				doubleAnimation2.FromValue = 1.0;
				doubleAnimation2.ToValue = 0.0;
			}
			doubleAnimation2.PropertySetter = new DoublePropertySetter(panel, delegate(object target, double value)
			{
				GControl gControl = (GControl)target;
				gControl.Opacity = value;
			});
			storyboard.AddChild(doubleAnimation2);
			// OnPanelAnimationCompleted hides a closed panel and clears isAnimating; without it no
			// later animation would run.
			storyboard.Completed += OnPanelAnimationCompleted;
			storyboard.Begin();
		}
	}

	private void OnHideEditPanelRequested(object sender, ValueEventArgs<string> e)
	{
		AnimatePanel(GetView().RightView, false);
	}

	/// <summary>
	/// While the editor panel is open, changing the selection loads the newly selected track's
	/// editor; with it closed, selection has no effect here.
	/// </summary>
	private void OnSelectedIndexChanged(object sender, ValueEventArgs<NewTunesGo.iTunesLibraryManager.Models.TrackModel> e)
	{
		if (GetView().RightView.Visible)
		{
			OnEditMediaInfoRequested(sender, e);
		}
	}

	/// <summary>
	/// Ignored while the list reports active items. Otherwise the playlist is reloaded from the
	/// library: by ID when the ID is nonzero and found, else by key, then a full reload is
	/// requested.
	/// </summary>
	private void OnRefreshRequested(object sender, ValueEventArgs<string> e)
	{
		if (!listController.HasActiveItems)
		{
			Playlist2 playlist = null;
			if (GetModel().Playlist().GetPlaylistId() != 0)
			{
				playlist = LibraryService.GetInstance().GetPlaylistById(GetModel().Playlist().GetPlaylistId());
			}
			if (playlist != null)
			{
				GetModel().SetPlaylist(playlist);
			}
			else
			{
				GetModel().SetPlaylist(LibraryService.GetInstance().GetPlaylistByKey(GetModel().Playlist().GetKey()));
			}
			OnBusyChanged(true);
		}
	}

	/// <summary>
	/// AddFileToLibrary returns -1 on failure, and then no playlist is changed. A new track goes
	/// into this playlist and, when the playlist is of the music kind, also into the library
	/// playlist. The list reloads in both cases.
	/// </summary>
	private void OnAddOneFileRequested(object sender, ValueEventArgs<string> e)
	{
		int trackId = ITunesMediaUtil.AddFileToLibrary(e.GetValue(), ITunesMediaUtil.GetKindFlags(GetModel().ItemSource()));
		if (trackId != -1)
		{
			LibraryService.AddPlaylistTrack(GetModel().Playlist(), trackId);
			if (GetModel().Playlist().GetKind() == PlaylistKind.PlaylistKindMusic)
			{
				LibraryService.AddPlaylistTrack(LibraryService.GetInstance().GetLibraryPlaylist(), trackId);
			}
		}
		listController.OnBusyChanged(true);
	}

	/// <summary>
	/// Exports selected tracks to targetPath, skipped while the list has active selected items.
	/// Only entries whose GetDescription value is an existing file are taken, and their
	/// GetTrackNumber values are summed into totalSize for the check below. If no selected file
	/// exists, nothing happens.
	/// </summary>
	private void OnExportToPcRequested(object sender, ValueEventArgs<string> e)
	{
		if (!listController.HasActiveSelectedItems)
		{
			string targetPath = e.GetValue();
			List<string> pendingExports = new List<string>();
			long totalSize = 0L;
			foreach (object selectedItem in GetModel().SelectedItems())
			{
				NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem listItem = selectedItem as NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem;
				if (listItem != null)
				{
					ItunesTrack track = GetModel().Tracks()[listItem.ID];
					if (File.Exists(track.GetDescription()))
					{
						totalSize += track.GetTrackNumber();
						pendingExports.Add(track.GetDescription());
					}
				}
			}
			if (pendingExports.Count > 0)
			{
				// When smethod_4 returns false for the target and totalSize, the not-enough-space
				// message is shown and nothing is exported.
				if (MediaExtensions.smethod_4(targetPath, totalSize))
				{
					GetView().SafeInvoke(delegate
					{
						OverwriteConfirmTask exportTask = new OverwriteConfirmTask(GetView(), pendingExports, targetPath);
						using (MediaOperationForm mediaOperationForm = new MediaOperationForm(exportTask, Tier.Tier1))
						{
							mediaOperationForm.ShowDialog(GetView());
						}
					});
				}
				else
				{
					GetView().SafeInvoke(delegate
					{
						MessageBoxHelper.Show(GetView(), ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					});
				}
			}
		}
	}

	/// <summary>
	/// Sends the selected tracks to a category node of the chosen device. A selected entry that
	/// fails to resolve throws inside the try and is logged and skipped, so one bad entry does not
	/// stop the rest.
	/// </summary>
	private void OnAddToDeviceRequested(object sender, ValueEventArgs<Device3> e)
	{
		if (!listController.HasActiveSelectedItems)
		{
			List<ItunesTrack> list = new List<ItunesTrack>();
			foreach (object selectedItem in GetModel().SelectedItems())
			{
				try
				{
					NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem listItem = selectedItem as NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem;
					ItunesTrack track = GetModel().Tracks()[listItem.ID];
					list.Add(track);
				}
				catch (Exception exception)
				{
					Logger.b("iTunesResourcesMainController iTunesResHeaderControllerRequestExportFileToDevice except:", exception);
				}
			}
			if (list.Count > 0)
			{
				// A whole-playlist send applies only when every track is selected and the playlist
				// is music or audiobooks; it consumes one unit of quota and passes the playlist
				// name, so the device side receives it under that name.
				if (GetModel().SelectedItems().Count == GetModel().Tracks().Count)
				{
					if (GetModel().Playlist().GetKind() == PlaylistKind.PlaylistKindMusic || GetModel().Playlist().GetKind() == PlaylistKind.PlaylistKindAudiobooks)
					{
						List<Playlist2> list2 = new List<Playlist2>
						{
							GetModel().Playlist()
						};
						if (!RegistrationManager.TryConsumeQuota("DropFilesToAndroid", 1, out int remaining, null, TrialType.AddToiTunesFromDevice, false))
						{
							// No quota left: nothing is imported.
							return;
						}
						PlaylistTreeNode2 playlistNode2 = TunesGoForm.Instance.FindDeviceCategoryNode(e.GetValue(), MediaPathHelper.GetCategoryForType(GetModel().Playlist().GetPlaylistId()));
						if (playlistNode2 != null)
						{
							playlistNode2.IsSelected = true;
							playlistNode2.GetMediaPage().ImportTracks(list, GetModel().Playlist().GetName());
						}
						// Returns here even if no device node was found, so a full selection never
						// falls through to the nameless import below.
						return;
					}
				}
				// Partial selections and other playlist kinds import with an empty name and no
				// quota check.
				PlaylistTreeNode2 categoryNode = TunesGoForm.Instance.FindDeviceCategoryNode(e.GetValue(), MediaPathHelper.GetCategoryForType(GetModel().Playlist().GetPlaylistId()));
				if (categoryNode != null)
				{
					categoryNode.IsSelected = true;
					categoryNode.GetMediaPage().ImportTracks(list, string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Hides the panel at once, without the closing animation.
	/// </summary>
	private void OnCloseEditPanelRequested(object sender, ValueEventArgs<string> e)
	{
		GetView().SafeInvoke(delegate
		{
			GetView().RightView.Visible = false;
		});
	}

	/// <summary>
	/// Deletes the selected tracks through a PendingFilesTask shown in a modal progress form. The
	/// keep-or-recycle question is asked for non-music playlists and for music playlists named as
	/// the recorded or downloaded label; other music playlists delete without asking and keep
	/// files.
	/// </summary>
	private void OnDeleteSelectedItem(object sender, ValueEventArgs<string> e)
	{
		string message = string.Empty;
		string keepText = string.Empty;
		bool moveToRecycleBin = false;
		PlaylistKind kind = GetModel().Playlist().GetKind();
		string playlistName = GetModel().Playlist().GetName();
		if (kind != PlaylistKind.PlaylistKindMusic || playlistName == MediaConstants.RecordedLabel || playlistName == MediaConstants.DownloadedLabel)
		{
			if (listController.GetView().SelectedItems().Count > 1)
			{
				message = ML.GetText("INF_RemoveiTunesTackTips", "Do you want to move the selected songs to the Recycle Bin or keep them in the folder?");
				keepText = ML.GetText("INF_KeepFiles", "Keep Files");
			}
			else
			{
				message = ML.GetText("INF_RemoveiTunesTackTip", "Do you want to move the selected song to the Recycle Bin or keep it in the folder?");
				keepText = ML.GetText("INF_KeepFile", "Keep File");
			}
			using (DeleteiTunesTracktipForm deleteiTunesTracktipForm = new DeleteiTunesTracktipForm(message, keepText))
			{
				DialogResult dialogResult = deleteiTunesTracktipForm.ShowDialog(TunesGoForm.Instance);
				// OK keeps the files, Yes moves them to the Recycle Bin, and any other result,
				// such as closing the dialog, cancels the whole delete.
				switch (dialogResult)
				{
				case DialogResult.OK:
					break;
				case DialogResult.Yes:
					moveToRecycleBin = true;
					break;
				default:
					return;
				}
			}
		}

		List<ItunesTrack> list = new List<ItunesTrack>();
		Dictionary<int, ItunesTrack> tracks = GetModel().Tracks();
		foreach (object selectedItem in listController.GetView().SelectedItems())
		{
			NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem listItem = selectedItem as NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem;
			// Entries that are not list items or have no track in the model are skipped.
			if (listItem != null && tracks.ContainsKey(listItem.ID))
			{
				list.Add(tracks[listItem.ID]);
			}
		}
		PendingFilesTask deleteTask = new PendingFilesTask(GetView(), list, GetModel().Playlist(), moveToRecycleBin);
		deleteTask.Completed += OnDeleteCompleted;
		using (MediaOperationForm mediaOperationForm = new MediaOperationForm(deleteTask, Tier.Tier2))
		{
			mediaOperationForm.ShowDialog(GetView());
			LibraryService.smethod_4();
			// If the task is still running once the progress form closes, the loading overlay
			// stays up until OnDeleteCompleted starts the reload.
			if (!((IAsyncResult)deleteTask).IsCompleted)
			{
				GetView().ShowLoading();
			}
		}
	}

	/// <summary>
	/// After a delete, shows loading and builds a BackgroundTask with CompleteLoad as its job and
	/// OnReloadCompleted as its completion handler, without going through OnBusyChanged.
	/// </summary>
	private void OnDeleteCompleted(object sender, TaskStateWithDataEventArgs e)
	{
		GetView().ShowLoading();
		new BackgroundTask(new JobCallback(listController.CompleteLoad), null, new TaskCompletedHandler(OnReloadCompleted), null).w();
	}

	private void OnSharePlaylist(object sender, ValueEventArgs<string> e)
	{
		ShareTracks(GetModel().Playlist().GetItems(), GetModel().Playlist().GetName());
	}

	/// <summary>
	/// Builds a share list from playlist items or selected list rows and opens the share dialog;
	/// skipped while selected items are active. More than 100 items shows a limit message and
	/// shares nothing. Items whose ID cannot be resolved, or whose track is missing, are skipped,
	/// so Index counts only shared tracks: 0, 1, 2 with no gaps.
	/// </summary>
	private void ShareTracks(System.Collections.ICollection items, string playlistName)
	{
		if (!listController.HasActiveSelectedItems)
		{
			if (items.Count > 100)
			{
				MessageBoxHelper.Show(ML.GetText("INF_ShareTrackLimit"));
			}
			else
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				List<Music> musicList = new List<Music>();
				int index = 0;
				PlaylistItemMatcher matcher = new PlaylistItemMatcher();
				foreach (object item in items)
				{
					// The matcher holds the current item so its MatchesTrack method, given to
					// List.Find below, can compare playlist entries against it.
					matcher.item = item;
					int trackId = -1;
					NewTunesGo.Models.TGPlaylistItem tGPlaylistItem = item as NewTunesGo.Models.TGPlaylistItem;
					if (tGPlaylistItem != null)
					{
						// Playlist items carry the track ID directly; list rows are resolved by
						// searching this playlist's items.
						trackId = (item as NewTunesGo.Models.TGPlaylistItem).Id;
					}
					else
					{
						NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem listItem = item as NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem;
						if (listItem != null)
						{
							List<NewTunesGo.Models.TGPlaylistItem> list = GetModel().Playlist().GetItems();
							NewTunesGo.Models.TGPlaylistItem tGPlaylistItem2 = list.Find(matcher.MatchesTrack);
							if (tGPlaylistItem2 != null)
							{
								trackId = tGPlaylistItem2.Id;
							}
						}
					}
					if (trackId >= 0)
					{
						ItunesTrack track = LibraryService.GetInstance().GetTrack(trackId);
						if (track != null)
						{
							Music music = new Music();
							music.title = track.GetTitle();
							music.artists = new string[1]
							{
								track.GetFormat()
							};
							music.Index = index;
							music.album = track.GetGenre();
							music.durationMs = track.GetPlayCount().ToString();
							music.MediaPath = track.GetDescription();
							musicList.Add(music);
							// Counts shared tracks per non-empty GetAlbum value; three tracks with
							// values A, A and B give A:2 and B:1.
							if (!string.IsNullOrEmpty(track.GetAlbum()))
							{
								if (dictionary.ContainsKey(track.GetAlbum()))
								{
									dictionary[track.GetAlbum()]++;
								}
								else
								{
									dictionary.Add(track.GetAlbum(), 1);
								}
							}
							index++;
						}
					}
				}
				// The dialog opens only if at least one track was resolved.
				if (musicList != null && musicList.Count > 0)
				{
					using (SharePlaylistForm sharePlaylistForm = new SharePlaylistForm(musicList, playlistName, dictionary))
					{
						sharePlaylistForm.ShowDialog();
					}
				}
			}
		}
	}

	private void OnShareSelectedSongs(object sender, ValueEventArgs<string> e)
	{
		// Selected songs share under an empty name, unlike the playlist share that passes the
		// playlist name.
		ShareTracks(listController.GetView().SelectedItems(), "");
	}

	/// <summary>
	/// Opens the organize page in a modal popup sized to the page. After it closes, the track IDs
	/// it changed are queued on the list for refreshing, and a full reload runs only if the page
	/// asks for one.
	/// </summary>
	private void OnOnekeyOrganize(object sender, ValueEventArgs<string> e)
	{
		bool needReloadData = false;
		using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
		{
			popupBoxForm.FormBorderStyle = FormBorderStyle.FixedSingle;
			OnekeyOrganizePage onekeyOrganizePage = new OnekeyOrganizePage();
			popupBoxForm.Height = onekeyOrganizePage.Height;
			popupBoxForm.Width = onekeyOrganizePage.Width;
			popupBoxForm.StartPosition = FormStartPosition.CenterParent;
			onekeyOrganizePage.Dock = DockStyle.Fill;
			popupBoxForm.GControls.Add(onekeyOrganizePage);
			popupBoxForm.ShowDialog(GetView());
			needReloadData = onekeyOrganizePage.NeedReloadData;
			if (listController != null)
			{
				listController.TracksToRefresh.AddRange(onekeyOrganizePage.ModifyTrackIDs);
			}
		}
		if (needReloadData)
		{
			OnBusyChanged(true);
		}
	}

	/// <summary>
	/// Same popup flow as the other cleanup commands, with a CleanUpPage built with Level1; the
	/// level passed is the only difference between the four CleanUpPage handlers.
	/// </summary>
	private void OnFixMediaInfo(object sender, ValueEventArgs<string> e)
	{
		bool needReloadData = false;
		using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
		{
			CleanUpPage cleanUpPage = new CleanUpPage(LogLevel.Level1);
			popupBoxForm.ClientSize = cleanUpPage.Size;
			popupBoxForm.StartPosition = FormStartPosition.CenterParent;
			cleanUpPage.Dock = DockStyle.Fill;
			popupBoxForm.GControls.Add(cleanUpPage);
			popupBoxForm.ShowDialog(GetView());
			needReloadData = cleanUpPage.NeedReloadData;
			if (listController != null)
			{
				listController.TracksToRefresh.AddRange(cleanUpPage.ModifyTrackIDs);
			}
		}
		if (needReloadData)
		{
			OnBusyChanged(true);
		}
	}

	/// <summary>
	/// The search presenter is told to start loading before the popup is shown; no reload follows
	/// when it closes.
	/// </summary>
	private void OnScanAppleMusic(object sender, ValueEventArgs<string> e)
	{
		using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
		{
			AppleMusicSearchPresenter iTunesInitScanScreen = new AppleMusicSearchPresenter(new AppleMusicModel(), new AppleMusicListView());
			popupBoxForm.ClientSize = iTunesInitScanScreen.GetView().Size;
			iTunesInitScanScreen.GetView().Dock = DockStyle.Fill;
			iTunesInitScanScreen.OnBusyChanged(true);
			popupBoxForm.StartPosition = FormStartPosition.CenterParent;
			iTunesInitScanScreen.GetView().Dock = DockStyle.Fill;
			popupBoxForm.GControls.Add(iTunesInitScanScreen.GetView());
			popupBoxForm.ShowDialog(GetView());
		}
	}

	/// <summary>
	/// Shows the same OnekeyOrganizePage as OnOnekeyOrganize, with the same reload rule.
	/// </summary>
	private void OnCleanup(object sender, ValueEventArgs<string> e)
	{
		bool needReloadData = false;
		using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
		{
			popupBoxForm.FormBorderStyle = FormBorderStyle.FixedSingle;
			OnekeyOrganizePage onekeyOrganizePage = new OnekeyOrganizePage();
			popupBoxForm.Height = onekeyOrganizePage.Height;
			popupBoxForm.Width = onekeyOrganizePage.Width;
			popupBoxForm.StartPosition = FormStartPosition.CenterParent;
			onekeyOrganizePage.Dock = DockStyle.Fill;
			popupBoxForm.GControls.Add(onekeyOrganizePage);
			popupBoxForm.ShowDialog(GetView());
			needReloadData = onekeyOrganizePage.NeedReloadData;
			if (listController != null)
			{
				listController.TracksToRefresh.AddRange(onekeyOrganizePage.ModifyTrackIDs);
			}
		}
		if (needReloadData)
		{
			OnBusyChanged(true);
		}
	}

	/// <summary>
	/// CleanUpPage with Level2, otherwise as OnFixMediaInfo.
	/// </summary>
	private void OnFixArtwork(object sender, ValueEventArgs<string> e)
	{
		bool needReloadData = false;
		using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
		{
			CleanUpPage cleanUpPage = new CleanUpPage(LogLevel.Level2);
			popupBoxForm.ClientSize = cleanUpPage.Size;
			popupBoxForm.StartPosition = FormStartPosition.CenterParent;
			cleanUpPage.Dock = DockStyle.Fill;
			popupBoxForm.GControls.Add(cleanUpPage);
			popupBoxForm.ShowDialog(GetView());
			needReloadData = cleanUpPage.NeedReloadData;
			if (listController != null)
			{
				listController.TracksToRefresh.AddRange(cleanUpPage.ModifyTrackIDs);
			}
		}
		if (needReloadData)
		{
			OnBusyChanged(true);
		}
	}

	/// <summary>
	/// CleanUpPage with Level3, otherwise as OnFixMediaInfo.
	/// </summary>
	private void OnCleanDuplicateTrack(object sender, ValueEventArgs<string> e)
	{
		bool needReloadData = false;
		using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
		{
			CleanUpPage cleanUpPage = new CleanUpPage(LogLevel.Level3);
			popupBoxForm.ClientSize = cleanUpPage.Size;
			popupBoxForm.StartPosition = FormStartPosition.CenterParent;
			cleanUpPage.Dock = DockStyle.Fill;
			popupBoxForm.GControls.Add(cleanUpPage);
			popupBoxForm.ShowDialog(GetView());
			needReloadData = cleanUpPage.NeedReloadData;
			if (listController != null)
			{
				listController.TracksToRefresh.AddRange(cleanUpPage.ModifyTrackIDs);
			}
		}
		if (needReloadData)
		{
			OnBusyChanged(true);
		}
	}

	/// <summary>
	/// CleanUpPage with Level4, otherwise as OnFixMediaInfo.
	/// </summary>
	private void OnCleanMissingTrack(object sender, ValueEventArgs<string> e)
	{
		bool needReloadData = false;
		using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
		{
			CleanUpPage cleanUpPage = new CleanUpPage(LogLevel.Level4);
			popupBoxForm.ClientSize = cleanUpPage.Size;
			popupBoxForm.StartPosition = FormStartPosition.CenterParent;
			cleanUpPage.Dock = DockStyle.Fill;
			popupBoxForm.GControls.Add(cleanUpPage);
			popupBoxForm.ShowDialog(GetView());
			needReloadData = cleanUpPage.NeedReloadData;
			if (listController != null)
			{
				listController.TracksToRefresh.AddRange(cleanUpPage.ModifyTrackIDs);
			}
		}
		if (needReloadData)
		{
			OnBusyChanged(true);
		}
	}

	/// <summary>
	/// True selects the details view and false the large-icon view.
	/// </summary>
	private void OnChangeViewModeRequested(object sender, ValueEventArgs<bool> e)
	{
		listController.GetView().ViewMode(e.GetValue() ? View.Details : View.LargeIcon);
	}

	private void OnAddFilesRequested(object sender, ValueEventArgs<string[]> e)
	{
		listController.AddFilesToView(e.GetValue());
	}

	/// <summary>
	/// Sends files to a device through the list, or stores the request while a reload is running so
	/// it is sent after the reload instead of against a list being rebuilt.
	/// </summary>
	public void QueueOrAddFiles(System.Collections.ICollection files, Device3 sourceDevice, string targetPath)
	{
		if (isReloading)
		{
			pendingRequest = new PendingFileRequest(files, sourceDevice, targetPath);
		}
		else
		{
			listController.AddFilesToDevice(files, sourceDevice, targetPath);
		}
	}

	/// <summary>
	/// Runs on the main form's thread and clears the stored request after sending it, so each
	/// queued request is sent once.
	/// </summary>
	private void ProcessPendingRequest()
	{
		TunesGoForm.Instance.SafeInvoke(delegate
		{
			if (pendingRequest != null)
			{
				listController.AddFilesToDevice(pendingRequest.GetCollection(), pendingRequest.GetKind(), pendingRequest.GetName());
				pendingRequest = null;
			}
		});
	}

	public void AddFilesFromDrop(object sender, string[] files)
	{
		listController.AddFilesToView(files);
	}

	/// <summary>
	/// Same reload start as OnDeleteCompleted: shows loading and hands CompleteLoad and
	/// OnReloadCompleted to a BackgroundTask.
	/// </summary>
	private void OnTaskCompleted(object sender, TaskStateWithDataEventArgs e)
	{
		GetView().ShowLoading();
		new BackgroundTask(new JobCallback(listController.CompleteLoad), null, new TaskCompletedHandler(OnReloadCompleted), null).w();
	}

	/// <summary>
	/// Does nothing while the list reports active items. A reload first cancels each cached
	/// editor's pending tasks and drops all editors and their pages, so the next edit builds a
	/// fresh editor, then sets isReloading and starts the background load.
	/// </summary>
	internal override void OnBusyChanged(bool reload)
	{
		if (!listController.HasActiveItems)
		{
			base.OnBusyChanged(reload);
			if (reload)
			{
				foreach (KeyValuePair<int, MediaInfoEditController> item in objectMap)
				{
					item.Value.CancelPendingTasks();
				}
				objectMap.Clear();
				GetView().SafeInvoke(delegate
				{
					GetView().MediaEditPages.Pages.Clear();
				});
				Trace.Flush();
				isReloading = true;
				GetView().ShowLoading();
				new BackgroundTask(new JobCallback(listController.CompleteLoad), null, new TaskCompletedHandler(OnReloadCompleted), null).w();
			}
		}
	}

	/// <summary>
	/// Completion of every background reload: hides loading, clears isReloading before replaying
	/// any queued file request, refreshes the list status, scrolls back to the edited track if the
	/// panel is open, and updates the tree node's track count.
	/// </summary>
	private void OnReloadCompleted(object sender, TaskEventArgs3 e)
	{
		GetView().HideLoading();
		isReloading = false;
		ProcessPendingRequest();
		listController.GetView().RefreshStatus();
		if (GetView().RightView.Visible)
		{
			listController.ScrollToItemById(editingTrackId);
		}
		playlistNode.ItemCount = GetModel().Playlist().GetTrackCount();
	}

	private sealed partial class PlaylistItemMatcher
	{
		public object item;
	}
}
