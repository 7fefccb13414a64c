/*
 * Fills the list of a delete-confirmation dialog with the sessions that depend on one client
 * session. The list is built when the presenter initializes, so ClientId and SessionId must be set
 * before then because FillList reads them.
 */
using System.Globalization;

using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  ///   Implements the <see cref="DeleteSessionConfirmationDialogPresenter" /> class.
  /// </summary>
  public class DeleteSessionConfirmationDialogPresenter : BaseModalDialogPresenter
  {
    #region Public properties

    /// <summary>
    ///   Gets or sets the client id.
    /// </summary>
    public string ClientId { get; set; }

    /// <summary>
    ///   Gets or sets the session id.
    /// </summary>
    public string SessionId { get; set; }

    #endregion

    #region Public fields

    /// <summary>
    /// Shows one row per dependent session; it is rebuilt on every initialization.
    /// </summary>
    public ISelectOne sel1ListDependentSessions;

		public ILabel lblDeleteSessionWarning;

		#endregion

    #region Protected methods

    protected override void DoInitialize()
    {
      base.DoInitialize();

			FillList();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Clears the list first, so rows from an earlier fill never carry over.
    /// </summary>
    private void FillList()
    {
			sel1ListDependentSessions.Items.Clear();

      var dependentSessions = Session.OfficeSessionManager.GetSessionDependencies(ClientId, SessionId);

      // A null result from the session manager leaves the list empty.
      if (dependentSessions != null)
      {
        foreach (ClientInfoDataSet.SessionRow dependentSession in dependentSessions)
        {
          // The invariant culture keeps the date text the same whatever the user's locale settings
          // are.
          var item = new Item(dependentSession.SessionDate.ToString(CultureInfo.InvariantCulture));

          // Sub-items are added in a fixed order (right, left, comment), which must match the
          // column order of the list.
          item.SubItems.Add(new Item(dependentSession.RightHI));
          item.SubItems.Add(new Item(dependentSession.LeftHI));
          item.SubItems.Add(new Item(dependentSession.Comment));
          item.Selected = false;
          sel1ListDependentSessions.Items.Add(item);
        }
      }
    }

    #endregion
  }
}
