/*
 * Prepares a modal dialog for deleting in-situ audiometry data. On initialization it takes the
 * in-situ editor, shows the active frequency and curve type in the view, and enables each delete
 * option (point, curve, audiogram) only where the editor allows it. It then selects an enabled
 * option. Selection keeps the id of the chosen option up to date through the selection-change
 * handler.
 */
using Evvonex.Vcl.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;

using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  ///   Implements the <see cref="InSituAudiometryDeleteDialogPresenter" /> class.
  /// </summary>
  public class InSituAudiometryDeleteDialogPresenter : BaseModalDialogPresenter
  {
    private new Evvonex.Gui.Views.V01.Types.IInSituAudiometryDeleteDialogView View { get { return (Evvonex.Gui.Views.V01.Types.IInSituAudiometryDeleteDialogView)base.View; } }
    #region Public properties

    public ISelectOne sel1DeleteOptions;

    #endregion
    #region Public methods

    /// <summary>
    /// Reports the dialog as modal whatever view container is passed.
    /// </summary>
    public override bool IsModalDialog(IViewContainer viewContainer)
    {
      return true;
    }

    #endregion

    #region Private fields

    private IBaseAudiometryEditor _audiometryEditor;

    private string _selection;
    /// <summary>
    /// Holds the id of the selected delete option, read from the list during initialization and on
    /// every selection change.
    /// </summary>
    public string Selection { get { return _selection; } }

    #endregion
    #region Protected methods

    protected override void DoInitialize()
    {
      base.DoInitialize();

      _audiometryEditor = Session.Client.Audiometry.Editors[AudiogramSource.INSITU];

			// Removing the handler before adding it keeps one subscription if initialization runs
			// more than once.
			sel1DeleteOptions.SelectionChanged -= Sel1DeleteOptions_SelectionChanged;
			sel1DeleteOptions.SelectionChanged += Sel1DeleteOptions_SelectionChanged;

			var selectedItem = sel1DeleteOptions.SelectedItem;
			_selection = selectedItem.Id;

      // Builds the frequency text with the "{0} {1}" format. For example, a frequency of 1000
      // gives "1000" followed by the Hz unit token.
      Token strHz = new Token("{0} {1}", _audiometryEditor.Data.Frequency, Tokens.LBL_UNIT_HZ);

      // UCL is the default label; HTL and BCL curves override it.
      Token strType = Tokens.BTN_INSITU_UCL;
      if (_audiometryEditor.Data.ActiveCurveType == AudiogramMeasurement.HTL)
      {
        strType = Tokens.BTN_INSITU_HTL;
      }
      else if (_audiometryEditor.Data.ActiveCurveType == AudiogramMeasurement.BCL)
      {
        strType = Tokens.BTN_CM_BCL;
      }

      if (HasView)
      {
        View.Configure(strHz, strType);
      }

      // Ids other than the three known ones keep their current enabled state.
      foreach (var selItem in sel1DeleteOptions.Items)
      {
        switch (selItem.Id)
        {
          case "deletePoint":
						selItem.Enabled = _audiometryEditor.Data.CanDeleteActivePoint;
            break;
          case "deleteCurve":
						selItem.Enabled = _audiometryEditor.Data.CanDeleteActiveCurve;
            break;
          case "deleteAudiogram":
						selItem.Enabled = _audiometryEditor.Data.CanDeleteActiveAudiogram;
            break;
        }
      }

      string strActiveId;
      {
        strActiveId = null;
        // The loop overwrites the id on each enabled item, so the last enabled option is chosen.
        // With only point and curve enabled, "deleteCurve" is selected.
        foreach (var item in sel1DeleteOptions.Items)
        {
          if (item.Enabled)
          {
            strActiveId = item.Id;
          }
        }

        // When no option is enabled, the current selection stays as it is.
        if (!string.IsNullOrEmpty(strActiveId))
        {
          sel1DeleteOptions.SelectedItemId = strActiveId;
        }
      }
    }

    #endregion

    #region Private methods

		private void Sel1DeleteOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var selectedItem = sel1DeleteOptions.SelectedItem;
			_selection = selectedItem.Id;
		}
		#endregion
	}
}
