using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.IO;
using System.Text;

using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

[ToolboxItem(true)]
public partial class MediaInfoEditView : AppleMusicViewBase
{
	/// <summary>
	/// Only stored and returned through GetIsUpdating/SetIsUpdating; nothing else in this class
	/// reads or changes it.
	/// </summary>
	private bool isUpdating;

	public MediaInfoEditView()
	{
		InitializeComponent();
		imgCover.CanSelect = true;
		label1.Text = ML.GetText("INF_Name");
		label2.Text = ML.GetText("INF_Artist");
		label3.Text = ML.GetText("INF_Album");
		label4.Text = ML.GetText("INF_Genre");
		label5.Text = ML.GetText("INF_Year");
		label6.Text = ML.GetText("INF_Track");
		btnSave.Text = ML.GetText("INF_FixMEdiaInfoTracksView_Btn_Text_Save");
		// The designer wires only TextChanged and MouseDown for txtName, so the LostFocus handler
		// is attached here.
		txtName.LostFocus += new EventHandler(this.txtName_LostFocus);
		imgCover.int_0 = 5;

		miDelete.Text = ML.GetText("INF_iTunesHeaderBtnDelete", "Delete");
		
		DpiScaler.ScaleMenu(memuArtwork);
		// The static instance returned by GetInstance is overwritten by every construction, so it
		// always refers to the most recently created view.
		instance = this;
	}

	private void btnPrevImgClick(object sender, System.EventArgs e)
	{
		// Both arrow buttons send img3's method_1 value, and img3 is the rightmost thumbnail
		// filled by SetCoverImages.
		Publish<string>("PrevArtwork", img3.method_1());
	}

	private void btnNextImgClick(object sender, System.EventArgs e)
	{
		Publish<string>("NextArtwork", img3.method_1());
	}
	
	/// <summary>
	/// Hides all three action buttons and locks the inputs, so nothing can be clicked until another
	/// state method is called.
	/// </summary>
	public void ShowSaving()
	{
		SetEditingEnabled(false);
		lbProgressInfo.Visible = true;
		lbProgressInfo.Enabled = true;
		lbProgressInfo.Text = ML.GetText("INF_FixSaving", "Saving");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixingImage";
		btnfix.Visible = false;
		btnfix.Enabled = false;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		btnignore.Enabled = false;
	}
	public void ShowIdentifyFailed()
	{
		lbProgressInfo.Visible = true;
		lbProgressInfo.Text = ML.GetText("INF_Identifyfailed", "Identify failed");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixMediaInfoStateImage(0)";
		btnfix.Visible = true;
		btnfix.Enabled = true;
		btnfix.Text = ML.GetText("INF_FixTryAgain", "Try Again");
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		btnignore.Enabled = false;
		// The Back caption is set while btnignore stays hidden; EnterEditMode and ShowSaveOrIgnore
		// change it back to Ignore when the button is shown again.
		btnignore.Text = ML.GetText("INF_FixBack", "Back");
		SetEditingEnabled(true);
	}

	public void ShowSaveOrIgnore()
	{
		lbProgressInfo.Visible = false;
		lbProgressInfo.Enabled = false;
		imgStatus.Visible = false;
		btnfix.Visible = false;
		btnfix.Enabled = false;
		btnSave.Visible = true;
		btnSave.Enabled = true;
		btnignore.Visible = true;
		btnignore.Enabled = true;
		btnignore.Text = ML.GetText("INF_FixIgnore", "Ignore");
		SetEditingEnabled(true);
	}

	/// <summary>
	/// Unlike the other states, this does not change btnfix.Enabled, btnignore.Enabled or the
	/// editing lock, so those stay as the previous state left them.
	/// </summary>
	public void ShowNoMissingInfo()
	{
		lbProgressInfo.Visible = true;
		lbProgressInfo.Text = ML.GetText("INF_FixMusicInfoNoMissing", "No music info missing.");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixMediaInfoStateImage(0)";
		btnfix.Visible = true;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		
	}

	public void ShowFixSongInfo()
	{
		lbProgressInfo.Visible = false;
		lbProgressInfo.Enabled = false;
		imgStatus.Visible = false;
		btnfix.Visible = true;
		btnfix.Enabled = true;
		btnfix.Text = ML.GetText("INF_FixSongInfo", "Fix Song Info");
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		btnignore.Enabled = false;
	}
	public void ShowCannotIdentify()
	{
		lbProgressInfo.Visible = true;
		lbProgressInfo.Enabled = true;
		lbProgressInfo.Text = ML.GetText("INF_FixNoSupportType", "Can't identify.");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixMediaInfoStateImage(0)";
		btnfix.Visible = false;
		btnfix.Enabled = false;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		btnignore.Enabled = false;
		SetEditingEnabled(false);
	}
	/// <summary>
	/// A single switch for every editable input, including the thumbnails and arrow buttons; the
	/// action buttons are handled by each state method on its own.
	/// </summary>
	public void SetEditingEnabled(bool enabled)
	{
		imgCover.Enabled = enabled;
		img1.Enabled = enabled;
		img2.Enabled = enabled;
		img3.Enabled = enabled;
		img4.Enabled = enabled;
		cboxGenre.Enabled = enabled;
		txtName.Enabled = enabled;
		txtArtist.Enabled = enabled;
		txtAlbum.Enabled = enabled;
		txtYear.Enabled = enabled;
		txtTrack.Enabled = enabled;
		btnPrevImg.Enabled = enabled;
		btnNextImg.Enabled = enabled;
	}
	public void ShowAccessingDatabase()
	{
		btnfix.Visible = false;
		btnfix.Enabled = false;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Enabled = false;
		btnignore.Visible = false;
		lbProgressInfo.Visible = true;
		lbProgressInfo.Text = ML.GetText("INF_FixQueryTxt", "Accessing Gracenote® Database");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixingImage";
		SetEditingEnabled(false);
	}
	public void SetCoverImage(string path)
	{
		// Image.FromFile keeps the source file open until the image is disposed, and
		// SetCoverImages disposes the previous cover before loading a new one.
		imgCover.Image = Image.FromFile(path);
		imgCover.method_2(path);
	}
	private void EnterEditMode()
	{
		lbProgressInfo.Visible = false;
		lbProgressInfo.Enabled = false;
		imgStatus.Visible = false;
		btnfix.Visible = false;
		btnfix.Enabled = false;
		btnSave.Visible = true;
		btnSave.Enabled = true;
		btnignore.Visible = true;
		btnignore.Text = ML.GetText("INF_FixIgnore", "Ignore");
		btnignore.Enabled = true;
		SetEditingEnabled(true);
	}
	public string GetAlbum()
	{
		return txtAlbum.Text;
	}
	/// <summary>
	/// Each setter changes the control through base.SafeInvoke instead of setting it directly; the
	/// getters read the control directly.
	/// </summary>
	public void SetAlbum(string album)
	{
		base.SafeInvoke(new MethodInvoker(delegate()
		{
			txtAlbum.Text = album;
		}));
	}
	public string GetArtist()
	{
		return txtArtist.Text;
	}
	public void SetArtist(string artist)
	{
		base.SafeInvoke(new MethodInvoker(delegate()
		{
			txtArtist.Text = artist;
		}));
	}
	public string GetTitle()
	{
		return txtName.Text;
	}
	public void SetTitle(string title)
	{
		base.SafeInvoke(new MethodInvoker(delegate()
		{
			txtName.Text = title;
		}));
	}
	/// <summary>
	/// Text that is empty, not a number or too large for Int32 (for example "3000000000") gives 0.
	/// </summary>
	public int GetTrack()
	{
		int num;
		if (System.Int32.TryParse(txtTrack.Text, out num))
		{
			return num;
		}
		return 0;
	}
	/// <summary>
	/// 0 is shown as an empty box, so SetTrack(0) followed by GetTrack() returns 0 again.
	/// </summary>
	public void SetTrack(int track)
	{
		base.SafeInvoke(new MethodInvoker(delegate()
		{
			if (track == 0)
			{
				this.txtTrack.Text = string.Empty;
				return;
			}
			this.txtTrack.Text = track.ToString();
		}));
	}
	/// <summary>
	/// Works like GetTrack but with Int16, so "70000" overflows and gives 0 rather than a year.
	/// </summary>
	public short GetYear()
	{
		short num;
		if (System.Int16.TryParse(txtYear.Text, out num))
		{
			return num;
		}
		return 0;
	}
	public void SetYear(short year)
	{
		base.SafeInvoke(new MethodInvoker(delegate()
		{
			if (year == 0)
			{
				this.txtYear.Text = "";
				return;
			}
			this.txtYear.Text = year.ToString();
		}));
	}
	public bool GetIsUpdating()
	{
		return isUpdating;
	}
	public void SetIsUpdating(bool value)
	{
		isUpdating = value;
	}
	/// <summary>
	/// In this class only ShowSaveOrIgnore and EnterEditMode set btnSave.Enabled to true, so this
	/// reports whether the panel is in the save/ignore state.
	/// </summary>
	public bool GetSaveEnabled()
	{
		return this.btnSave.Enabled;
	}
	public string GetGenre()
	{
		return this.cboxGenre.Text;
	}
	public void SetGenre(string genre)
	{
		base.SafeInvoke(new MethodInvoker(delegate()
		{
			cboxGenre.Text = genre;
		}));
	}
	private void txtName_TextChanged(object sender, System.EventArgs e)
	{
		// Fires on every change, including the ones made by SetTitle and by the reassignment in
		// txtName_LostFocus.
		Publish<string>("ModifyTitle", txtName.Text);
	}
	private void txtName_LostFocus(object sender, System.EventArgs e)
	{
		// An empty title asks the owner to restore the earlier title through RestoreTitle.
		if (string.IsNullOrEmpty(this.txtName.Text))
		{
			Publish<string>("RestoreTitle", "");
		}
		string text = txtName.Text;
		// Clearing the text and then setting it back raises TextChanged for both changes, so
		// ModifyTitle is published with "" and then with the text again.
		txtName.Text = "";
		txtName.Text = text;
	}
	private void txtArtist_TextChanged(object sender, System.EventArgs e)
	{
		Publish<string>("ModifyArtist", txtArtist.Text);
	}
	private void txtAlbum_TextChanged(object sender, System.EventArgs e)
	{
		Publish<string>("ModifyAlbum", txtAlbum.Text);
	}
	private void cboxGenre_TextChanged(object sender, System.EventArgs e)
	{
		Publish<string>("ModifyGenre", cboxGenre.Text);
	}
	private void txtYear_TextChanged(object sender, System.EventArgs e)
	{
		// When parsing fails the out value is 0, so the owner receives 0 for empty or overflowing
		// input.
		short num = 0;
		System.Int16.TryParse(txtYear.Text, out num);
		Publish<short>("ModifyYear", num);
	}
	private void txtTrack_TextChanged(object sender, System.EventArgs e)
	{
		int num = 0;
		System.Int32.TryParse(txtTrack.Text, out num);
		Publish<int>("ModifyTrack", num);
	}
	private void btnSave_Click(object sender, System.EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Edit_save");
		Publish<string>("SaveMediaInfo", imgCover.method_1());
	}
	private void editField_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Any mouse press on an edit field switches the panel to the Save/Ignore state and unlocks
		// the inputs, whatever state it was in before.
		EnterEditMode();
	}
	private void btnignore_Click(object sender, System.EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Edit_cancel");
		Publish<string>("UndoMediaInfo", "");
	}
	private void imgCover_Click(object sender, System.EventArgs e)
	{
		// With no cover, the Delete item is taken off the context menu and a file is requested
		// instead; with a cover, the item is added back.
		if (imgCover.Image == null)
		{
			memuArtwork.Items.Remove(miDelete);
			this.BrowseArtwork();
		}
		else
		{
			memuArtwork.Items.Add(miDelete);    
		}
	}

	private void BrowseArtwork()
	{
		openFileDialog1.Filter = "bmp&jpg|*.bmp;*.jpg|All Files|*.*";
		if (openFileDialog1.ShowDialog() == DialogResult.OK)
		{
			// The chosen path is only published; the view does not load the image itself.
			Publish<string>("MedifyArtwork", openFileDialog1.FileName);
		}
	}
	/// <summary>
	/// forceCover replaces a cover that is already set; otherwise the cover is set only when
	/// imgCover has no image after the clearing below.
	/// </summary>
	internal void SetCoverImages(List<string> imagePaths, int index = 0, bool forceCover = false)
	{
		try
		{
			if (imagePaths != null && imagePaths.Count > 0)
			{

				// Old images are disposed before new ones are loaded to release the files that
				// Image.FromFile holds open. img4 is cleared only inside the cover branch.
				if ((this.imgCover.Image != null))
				{
					this.imgCover.Image.Dispose();
					this.imgCover.Image = null;
					this.imgCover.method_2(string.Empty);
					if (this.img4.Image != null)
					{
						this.img4.Image.Dispose();
					}
					this.img4.Image = null;
					this.img4.method_2(string.Empty);
				}
				if ((this.img2.Image != null))
				{
					this.img2.Image.Dispose();
					this.img2.Image = null;
					this.img2.method_2(string.Empty);
				}
				if ((this.img3.Image != null))
				{
					this.img3.Image.Dispose();
					this.img3.Image = null;
					this.img3.method_2(string.Empty);
				}
				if ((this.img1.Image != null))
				{
					this.img1.Image.Dispose();
					this.img1.Image = null;
					this.img1.method_2(string.Empty);
				}
				// The inner loop runs from the end down to i+1, so RemoveAt does not shift indices
				// that still have to be checked, and the first copy of each file is kept. Example:
				// [a, b, a2] where a2 has the same bytes as a: i=0, j=2 matches, leaving [a, b].
				// This changes the caller's list, and a file that cannot be read makes
				// ComputeFileMd5 throw, which is caught and logged below.
				for (int i = 0; i < imagePaths.Count - 1; i++)
				{
					for (int j = imagePaths.Count -1; j > i; j--)
					{
						if (ComputeFileMd5(imagePaths[j]) == ComputeFileMd5(imagePaths[i]))
						{
							imagePaths.RemoveAt(j);
						}
					}
				}
				// img2 is always visible at this point because the list still holds at least one
				// path. img1 is cleared above and gets no image here, so when it is visible a
				// click on it goes to the browse branch of imgThumbnail_Click.
				this.img4.Visible = true;
				this.img2.Visible = imagePaths.Count > 0;
				this.img3.Visible = imagePaths.Count > 1;
				this.img1.Visible = imagePaths.Count > 2;
				if (forceCover || this.imgCover.Image == null)
				{
					// An index past the end falls back to the last path. Example: 3 paths with
					// index 5 loads imagePaths[2].
					if (index < imagePaths.Count)
					{
						this.imgCover.Image = Image.FromFile(imagePaths[index]);
						this.imgCover.method_2(imagePaths[index]);
					}
					else
					{
						this.imgCover.Image = Image.FromFile(imagePaths[imagePaths.Count - 1]);
						this.imgCover.method_2(imagePaths[imagePaths.Count - 1]);
					}
					Publish<string>("ChangeArtwork", this.imgCover.method_1());
				}
				// The index is clamped the same way so the thumbnail window below matches the
				// cover.
				if (index >= imagePaths.Count)
				{
					index = imagePaths.Count - 1;
				}
				// With 4 or more paths and an index above 2, the three slots show the window that
				// ends at the index. Example: 6 paths, index 4 → img4, img2, img3 show paths 2, 3,
				// 4. Otherwise they show paths 0, 1 and 2, or empty slots where there are fewer
				// paths.
				if (imagePaths.Count >= 4 && index > 2)
				{
					this.img4.Image = Image.FromFile(imagePaths[index - 2]);
					this.img4.method_2(imagePaths[index - 2]);
					this.img4.method_4(index - 2);
					this.img2.Image = Image.FromFile(imagePaths[index - 1]);
					this.img2.method_2(imagePaths[index - 1]);
					this.img2.method_4(index - 1);
					this.img3.Image = Image.FromFile(imagePaths[index]);
					this.img3.method_2(imagePaths[index]);
					this.img3.method_4(index);
				}
				else
				{
					this.img4.Image =  imagePaths.Count > 0? Image.FromFile(imagePaths[0]):null;
					this.img4.method_2(imagePaths.Count > 0? imagePaths[0]:string.Empty);
					this.img4.method_4(0);
					this.img2.Image =  imagePaths.Count > 1? Image.FromFile(imagePaths[1]):null;
					this.img2.method_2(imagePaths.Count > 1? imagePaths[1]:string.Empty);
					this.img2.method_4(1);
					this.img3.Image =  imagePaths.Count > 2? Image.FromFile(imagePaths[2]):null;
					this.img3.method_2(imagePaths.Count > 2? imagePaths[2]:string.Empty);
					this.img3.method_4(2);
				}
			}
			else
			{
				this.img4.Visible = true;
				this.img2.Visible = imagePaths.Count > 0;
				this.img3.Visible = imagePaths.Count > 1;
				this.img1.Visible = imagePaths.Count > 2;
				this.imgCover.Image = null;
				this.img1.Image = null;
				this.img2.Image = null;
				this.img3.Image = null;
				this.img4.Image = null;
				this.img1.method_2(string.Empty);
				this.img4.method_2(string.Empty);
				this.img3.method_2(string.Empty);
				this.img2.method_2(string.Empty);
				this.imgCover.method_2(string.Empty);
			}
			// With fewer than three paths every path already fits, so both arrows are hidden.
			// Otherwise Prev needs img4's method_3 value above 0 and Next needs img3's value below
			// the last index.
			if (imagePaths.Count < 3)
			{
				btnPrevImg.Visible = false;
				btnNextImg.Visible = false;
			}
			else
			{
				btnPrevImg.Visible = this.img4.method_3() > 0;
				btnNextImg.Visible = this.img3.method_3() < imagePaths.Count -1;
			}
		}
		catch (Exception ex)
		{
			Logger.a(ex);
		}
	}
	/// <summary>
	/// Returns the 16-byte hash as 32 lowercase hex characters. Any failure, such as a missing
	/// file, is thrown again as a plain Exception that carries the original message.
	/// </summary>
	public static string ComputeFileMd5(string path)
	{
		try
		{
			FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
			MD5 mD = new MD5CryptoServiceProvider();
			byte[] array = mD.ComputeHash(fileStream);
			fileStream.Close();
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				builder.Append(array[i].ToString("x2"));
			}
			return builder.ToString();
		}
		catch (Exception ex)
		{
			throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
		}
	}
	private void imgThumbnail_Click(object sender, System.EventArgs e)
	{
		CoverImageBox thumbnail = sender as CoverImageBox;
		if (thumbnail != null)
		{
			if (thumbnail.Image != null)
			{
				// Compares Image references; after a swap the cover and the thumbnail share one
				// Image object, so clicking the same thumbnail again does nothing.
				if (thumbnail.Image != imgCover.Image)
				{
					imgCover.Image = thumbnail.Image;
					imgCover.method_2(thumbnail.method_1());
					Publish<string>("ChangeArtwork", thumbnail.method_1());
					return;
				}
			}
			else
			{
				this.BrowseArtwork();
			    DataCollectLogger.LogEmptyEvent("Edit_addCover");
			}
		}
	}
	public void ShowSaveResult(bool success = true)
	{
		btnfix.Visible = true;
		btnfix.Enabled = true;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Enabled = false;
		btnignore.Visible = false;
		lbProgressInfo.Visible = true;
		if (success)
		{
			lbProgressInfo.Text = ML.GetText("INF_SaveSucessfully", "save sucessfully.");
			imgStatus.SkinName = "FixMediaInfoStateImage(1)";
		}
		else
		{
			lbProgressInfo.Text = ML.GetText("INF_FixSaveFailed", "Failed to save.");
			imgStatus.SkinName = "FixMediaInfoStateImage(0)";
		}
		imgStatus.Visible = true;
		SetEditingEnabled(true);
	}
	private void btnfix_Click(object sender, System.EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Edit_identify");
		// AutoFixMediaInfo is published only if RegistrationManager.smethod_1() returns true or,
		// failing that, ShowRegisterDialog returns true.
		if ((!RegistrationManager.smethod_1())
			&& (!RegistrationManager.ShowRegisterDialog(ZALRELIN.UI.Main.TrialType.SingleFixID3, null)))
		{
			return;
		}
		Publish<string>("AutoFixMediaInfo", "");
	}
	private void btnHide_Click(object sender, System.EventArgs e)
	{
		Publish<string>("RequstHideEditId3Panel", "");
	}

	private void imgCover_KeyDown(object sender, KeyEventArgs e)
	{
		// Only acts on a focused imgCover that has an image; the old method_1 value is read before
		// method_2 clears it, so the message still carries it.
		if (e.KeyCode == Keys.Delete && imgCover.Image != null)
		{
			imgCover.Image = null;
			string openImageFile = imgCover.method_1();
			imgCover.method_2(string.Empty);
			Publish<string>("DeleteCover", openImageFile);
			DataCollectLogger.LogEmptyEvent("Edit_deleteCover");
		}
	}

	internal void ShowSavingInProgress()
	{
		btnfix.Visible = false;
		btnfix.Enabled = false;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Enabled = false;
		btnignore.Visible = false;
		lbProgressInfo.Visible = true;
		lbProgressInfo.Text = ML.GetText("INF_FixSaving", "Saving...");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixingImage";
		SetEditingEnabled(false);
	}

	internal void ShowUnidentifiable()
	{
		lbProgressInfo.Visible = true;
		lbProgressInfo.Text = ML.GetText("INF_FixNoSupportType", "Can't identify");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixMediaInfoStateImage(1)";
		btnfix.Visible = false;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		SetEditingEnabled(false);
	}

	internal void ShowM4PNotSupported()
	{
		lbProgressInfo.Visible = true;
		lbProgressInfo.Text = ML.GetText("INF_FixNoSupportM4P", "Not support  identify M4P files");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixMediaInfoStateImage(1)";
		btnfix.Visible = false;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		SetEditingEnabled(false);
	}
	
	internal void ShowMissingTrack()
	{
		lbProgressInfo.Visible = true;
		lbProgressInfo.Text = ML.GetText("INF_TrackMisingTitle", "iTunes missing track");
		imgStatus.Visible = true;
		imgStatus.SkinName = "FixMediaInfoStateImage(0)";
		btnfix.Visible = false;
		btnSave.Visible = false;
		btnSave.Enabled = false;
		btnignore.Visible = false;
		SetEditingEnabled(false);
	}

	internal string GetThumbnailPath()
	{
		return this.img4.method_1();
	}

	private void miDelete_Click(object sender, System.EventArgs e)
	{
		if (imgCover.Image != null)
		{
			Image deleteImage = imgCover.Image;
			imgCover.Image = null;
			// Unlike the Delete-key path, this publishes the Image object under the same
			// DeleteCover name and does not call method_2.
			Publish<Image>("DeleteCover", deleteImage);
			DataCollectLogger.LogEmptyEvent("Edit_deleteCover");
		}
	}
	
	private void lbProgressInfo_SizeChanged(object sender, System.EventArgs e)
	{
		// Centers the icon and the label as one pair and puts the label right after the icon.
		// Example: panel width 273, icon 21, label 100 → icon Left = 76, label Left = 97.
		imgStatus.Left = (base.Width - imgStatus.Width - lbProgressInfo.Width) / 2;
		lbProgressInfo.Left = imgStatus.Right;
	}
}
