/*
 * Drives a modal dialog where the user picks what to delete from the manual audiogram editor: the
 * active point, the active curve or the whole audiogram. Initialization attaches the option list's
 * change handler and labels the view with the active frequency and curve. It then enables each
 * option from the editor's own can-delete flags. Selection reports the chosen option id to whoever
 * opened the dialog.
 */
using System.Collections.Generic;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public class AudiogramEditorDeleteDialogPresenter : BaseModalDialogPresenter
	{
		/// <summary>
		/// Only Htl, Ucl and Bcl have entries, so any other active curve type makes the lookup in
		/// DoInitialize throw KeyNotFoundException.
		/// </summary>
		private static Dictionary<AudiogramMeasurement, Token> _deleteCurveToken = new Dictionary<AudiogramMeasurement, Token>
		{
			{AudiogramMeasurement.Htl,	Tokens.LBL_CM_DELETE_HTL_CURVE},
			{AudiogramMeasurement.Ucl,	Tokens.LBL_CM_DELETE_UCL_CURVE},
			{AudiogramMeasurement.Bcl,	Tokens.LBL_CM_DELETE_BCL_CURVE}
		};

		public ISelectOne sel1DeleteOptions;

		private IBaseAudiometryEditor _audiometryEditor;

		private string _selection;
		public string Selection
		{
			get
			{
				return _selection;
			}
		}

		public override bool IsModalDialog(IViewContainer viewContainer)
		{
			return true;
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();
			_audiometryEditor = Session.Client.Audiometry.Editors[AudiogramSource.Manual];
			// Removing the handler before adding it keeps a repeated initialize from attaching it
			// twice.
			sel1DeleteOptions.SelectionChanged -= Sel1DeleteOptions_SelectionChanged;
			sel1DeleteOptions.SelectionChanged += Sel1DeleteOptions_SelectionChanged;
			// Seeds Selection with the initial choice so it holds a valid id even if the user
			// never changes it.
			_selection = sel1DeleteOptions.SelectedItem.Id;

			if(HasView)
			{
				Token symbol = new Token("{0} {1}", new object[] { _audiometryEditor.Data.Frequency, Tokens.LBL_UNIT_HZ });
				((IAudiogramEditorDeleteDialogView)View).Configure( symbol, _deleteCurveToken[_audiometryEditor.Data.ActiveCurveType] );
			}

			// Items whose id matches none of the three cases keep their current Enabled state.
			foreach (ISelectItem item in sel1DeleteOptions.Items)
			{
				switch (item.Id)
				{
					case "deletePoint":		item.Enabled = _audiometryEditor.Data.CanDeleteActivePoint;		break;
					case "deleteCurve":		item.Enabled = _audiometryEditor.Data.CanDeleteActiveCurve;		break;
					case "deleteAudiogram": item.Enabled = _audiometryEditor.Data.CanDeleteActiveAudiogram; break;
				}
			}
		}

		private void Sel1DeleteOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_selection = sel1DeleteOptions.SelectedItem.Id;
		}
	}
}
