/*
 * Binds the save options, a save-to-HI checkbox, a save-to-Noah checkbox and a comment box, to
 * Session.Data. DoInitialize sets visibility and initial states, OnActivate loads the comment and
 * connects the handlers, and both OnDeactivate and disposal disconnect them and write the comment
 * back. The checkbox handlers write straight into Session.Data, while node changes reload the
 * controls with the handlers detached. A connection-state handler disables the HI checkbox
 * whenever any available side is not connected and restores its remembered selection on reconnect.
 */
using System;

using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  ///   Overview of SaveInfoPresenter. </summary>
  /// 
  /// <seealso cref="Evvonex.Gui.Presenters.BasePresenter"/>
  public class SaveInfoPresenter : BasePresenter
  {
    public IBool ckbHI;
    public IBool ckbNOAH;
    public IText txbComment;
    public ILabel lblComment;

    /// <summary>
    /// Selection to restore on ckbHI once every side reconnects; it starts from CanSaveToHIs and is
    /// updated whenever a disconnect is seen.
    /// </summary>
    private bool _wasSaveToHISelected = false;

    protected override void DoInitialize()
    {
      base.DoInitialize();

      // The comment box and its label appear only in the SELECTION session state.
      bool showCommentControls = (this.Session.SessionState == SessionState.SELECTION);
      this.txbComment.Visible = showCommentControls;
      this.txbComment.Enabled = showCommentControls;
      this.txbComment.MaxLength = this.Session.Data.CommentMaxSize;
      this.lblComment.Visible = showCommentControls;
      this.lblComment.Enabled = showCommentControls;
      // A chained assignment: both the HI box's enabled state and the remembered selection come
      // from CanSaveToHIs.
      this.ckbHI.Enabled = this._wasSaveToHISelected = this.Session.Data.CanSaveToHIs;
      this.ckbHI.SelectedInitial = this.ckbHI.Selected = this.Session.Data.ShallSaveToHIs;
      this.ckbNOAH.Selected = this.Session.Data.ShallSaveToNoah;
    }

    protected override void OnActivate()
    {
      base.OnActivate();

      this.txbComment.Text = this.Session.Data.Comment;

      this.ConnectEvents();
    }

    protected override void OnDeactivate()
    {
      this.DisconnectEvents();

      this.Session.Data.Comment = this.txbComment.Text;

      base.OnDeactivate();
    }

    protected override void DoDisposeManagedResources()
    {
      this.DisconnectEvents();

      // Same write-back as in OnDeactivate, so the comment also reaches Session.Data when the
      // presenter is disposed.
      this.Session.Data.Comment = this.txbComment.Text;

      base.DoDisposeManagedResources();
    }

    /// <summary>
    /// Copies the comment into Session.Data only while the session exists, has data and is not
    /// disposed; it also runs each time the comment box loses focus.
    /// </summary>
    public void UpdateCommentInBL()
    {
      if (this.Session != null && this.Session.Data != null && !this.Session.IsDisposed)
      {
        this.Session.Data.Comment = this.txbComment.Text;
      }
    }

    private void ConnectEvents()
    {
      this.ckbNOAH.SelectionChanged += new System.EventHandler(Handle_SelectionChangedNOAH);
      this.ckbHI.SelectionChanged += new System.EventHandler(Handle_SelectionChangedHi);
      this.Session.Connection.HiConnectionStateChanged += new System.EventHandler(Connection_HiConnectionStateChanged);
      this.txbComment.Leave += new System.EventHandler(txbComment_Leave);
      this.Session.NodeChanged += new System.EventHandler(Session_NodeChanged);
    }

    private void DisconnectEvents()
    {
      this.Session.Connection.HiConnectionStateChanged -= new System.EventHandler(Connection_HiConnectionStateChanged);
      this.txbComment.Leave -= new System.EventHandler(txbComment_Leave);
      this.ckbNOAH.SelectionChanged -= new System.EventHandler(Handle_SelectionChangedNOAH);
      this.ckbHI.SelectionChanged -= new System.EventHandler(Handle_SelectionChangedHi);
      this.Session.NodeChanged -= new System.EventHandler(Session_NodeChanged);
    }

    private void Session_NodeChanged(object sender, EventArgs e)
    {
      try
      {
        // Handlers are detached so that setting the controls from Session.Data does not fire
        // SelectionChanged and write the same values back; finally reattaches them even if a read
        // throws.
        this.DisconnectEvents();

        if (this.Session != null && this.Session.Data != null && !this.Session.IsDisposed)
        {
          this.ckbHI.Selected = this.Session.Data.ShallSaveToHIs;
          this.ckbNOAH.Selected = this.Session.Data.ShallSaveToNoah;
          this.txbComment.Text = this.Session.Data.Comment;
        }
      }
      finally
      {
        this.ConnectEvents();
      }
    }

    private void Connection_HiConnectionStateChanged(object sender, EventArgs e)
    {
      // Starts true and turns false if any available side is not CONNECTED; with no sides the loop
      // never runs and it stays true.
      bool connected = true;
      Sides sides = this.Session.AvailableSides;
      foreach (Evvonex.Common.Side s in sides)
      {
        if (this.Session.Connection.Data.GetHIConnectionState(s) != ConnectionState.CONNECTED)
        {
          connected = false;
        }
      }

      if (connected)
      {
        this.ckbHI.SelectedInitial = this._wasSaveToHISelected;
      }
      else
      {
        // On a disconnect the current selection is saved before SelectedInitial is cleared to
        // false, so that a later reconnect can restore it.
        this._wasSaveToHISelected = this.ckbHI.Selected;
        this.ckbHI.SelectedInitial = connected;
      }

      this.ckbHI.Enabled = connected;
    }

    private void txbComment_Leave(object sender, EventArgs e)
    {
      this.UpdateCommentInBL();
    }

    private void Handle_SelectionChangedNOAH(object sender, EventArgs e)
    {
      if (this.Session != null && this.Session.Data != null && !this.Session.IsDisposed)
      {
        this.Session.Data.ShallSaveToNoah = this.ckbNOAH.Selected;
      }
    }

    private void Handle_SelectionChangedHi(object sender, EventArgs e)
    {
      // Same guard as the comment write-back; the selection is dropped when the session is gone or
      // disposed.
      if (this.Session != null && this.Session.Data != null && !this.Session.IsDisposed)
      {
        this.Session.Data.ShallSaveToHIs = this.ckbHI.Selected;
      }
    }
  }
}
