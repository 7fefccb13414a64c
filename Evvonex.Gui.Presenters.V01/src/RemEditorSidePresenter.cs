/*
 * Edits the REM values of one ear for one RemDataType. It shows a grid of predicted values, an
 * editable grid of client-specific values, two radio buttons choosing the source, and a
 * measurement-condition selector. Configure creates both grids from the backend frequency list, so
 * it must run before activation. DoUpdate copies the backend data for this type and side into
 * every control, on activation and on each RemData change. The handlers write user input straight
 * back into that same backend data.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public class RemEditorSidePresenter : BasePresenter
	{
		public IBool rdbPredicted;
		public IBool rdbClientSpecific;
		public ILabel lblPredictedMeasurementCondition;
		public RemGridPresenter grdPredicted;
		public RemGridPresenter grdClientSpecific;
		public ISelectOne sel1MeasurementCondition;

		private RemDataType _remDataType;

		private Evvonex.Common.Side _side;

		public RemEditorSidePresenter()
		{
			
		}

		internal void Configure(RemDataType remDataType, Evvonex.Common.Side side)
		{
			_remDataType = remDataType;

			_side = side;

			grdPredicted = PresenterProvider.CreateAndInitializePresenter<RemGridPresenter>(this, "grdPredictedData");
			// Both grids get the same frequency list, so grid position i means Frequencies[i] in
			// both grids; only the final flag (true here, false below) differs.
			grdPredicted.Configure(Session.Client.RemData[_remDataType][_side].Data.Frequencies, true);

			grdClientSpecific = PresenterProvider.CreateAndInitializePresenter<RemGridPresenter>(this, "grdClientSpecificData");
			grdClientSpecific.Configure(Session.Client.RemData[_remDataType][_side].Data.Frequencies, false);
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();

			// Subscribed in DoInitialize and removed only on dispose, so DoUpdate also runs while the
			// presenter is inactive.
			Session.Client.RemData.NodeChanged += RemData_NodeChanged;

		}

		

		protected override void DoDisposeManagedResources()
		{
			Session.Client.RemData.NodeChanged -= RemData_NodeChanged;
			base.DoDisposeManagedResources();
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			int index = 0;
			// Required flags are set by position. For example, frequencies [500, 1000, 2000] with
			// required {1000} give Required = [false, true, false].
			foreach (double Frequency in Session.Client.RemData[_remDataType][_side].Data.Frequencies)
			{
				grdClientSpecific.Required[index] = Session.Client.RemData[_remDataType][_side].Data.RequiredFrequencies.Contains(Frequency);
				index++;
			}

			grdClientSpecific.ValueChanged += GrdClientSpecific_ValueChanged;

			rdbPredicted.SelectionChanged += RdbSource_SelectionChanged;
			rdbClientSpecific.SelectionChanged += RdbSource_SelectionChanged;
			sel1MeasurementCondition.SelectionChanged += Sel1MeasurementCondition_SelectionChanged;
			
			DoUpdate();
		}

		/// <summary>
		/// Both radio buttons share this handler, and the source is derived only from
		/// rdbClientSpecific.Selected.
		/// </summary>
		private void RdbSource_SelectionChanged(object sender, EventArgs e)
		{
			var data = Session.Client.RemData[_remDataType][_side].Data;

			var lvbClientSpecific = rdbClientSpecific.Selected;

			var newValue = (lvbClientSpecific) ? RemDataSource.ClientSpecific : RemDataSource.Predicted;

			data.Source = newValue;
		}



		private void GrdClientSpecific_ValueChanged(object sender, RemValueChangedEventArgs e)
		{
			var data = Session.Client.RemData[_remDataType][_side].Data;


			// Stores the edited value, or null when the cell was cleared, under its frequency. The
			// normalized value is then pushed back into the grid at that frequency's position.
			data.ValuesClientSpecific[e.Frequency] = (e.Value.HasValue) ? e.Value.GetValueOrDefault() : (double?)null;

			grdClientSpecific.Values[data.Frequencies.IndexOf(e.Frequency)] = data.ValuesClientSpecific[e.Frequency];

			grdClientSpecific.Update();

			// This flag ends true as soon as any frequency holds a value. For example, [null, 65,
			// null] selects ClientSpecific, and clearing every cell switches back to Predicted.
			var noneNull = false;

			foreach (var Frequency in data.Frequencies)
			{
				noneNull |= data.ValuesClientSpecific[Frequency].HasValue;
			}

			data.Source = (noneNull) ? RemDataSource.ClientSpecific : RemDataSource.Predicted;
		}



		protected override void OnDeactivate()
		{
			grdClientSpecific.ValueChanged -= GrdClientSpecific_ValueChanged;
			rdbPredicted.SelectionChanged -= RdbSource_SelectionChanged;
			rdbClientSpecific.SelectionChanged -= RdbSource_SelectionChanged;
			sel1MeasurementCondition.SelectionChanged -= Sel1MeasurementCondition_SelectionChanged;
			base.OnDeactivate();
		}

		/// <summary>
		/// Shows a modal warning dialog with only an OK button and disposes it when closed.
		/// </summary>
		private void ShowRangeErrorMessage()
		{
			using (MessageBoxDialogPresenter messagePresenter = this.PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", (IPresenter)this))
			{
				messagePresenter.View.Token = new Token?(Tokens.DLT_WARNING);
				messagePresenter.lblMessage.Token = new Token?(Tokens.MSG_REM_VALUE_NOT_IN_RANGE);
				messagePresenter.Icon = MessageBoxIcon.Warning;
				messagePresenter.btnOK.Visible = true;
				messagePresenter.btnOK.Token = new Token?(Tokens.BTN_OK);
				messagePresenter.Show();
				var dialogResult = messagePresenter.DialogResult;
			}
		}

		protected void DoUpdate()
		{
			using (Log.GetIndenter(Log.TraceLevel.Debug, "RemEditorSidePresenter.DoUpdate()"))
			{

				// The handler is detached while values are assigned programmatically, so filling
				// the grid is not taken as a user edit and written back. It is reattached at the
				// end.
				grdClientSpecific.ValueChanged -= GrdClientSpecific_ValueChanged;

				IRemDataTypeSideData data = Session.Client.RemData[_remDataType][_side].Data;

				var currentPredictedValues = new List<Nullable<double>>();
				foreach (double Frequency in data.Frequencies)
				{
					// Every frequency is expected to have a predicted value, because Value throws
					// on an empty nullable.
					currentPredictedValues.Add(data.ValuesPredicted[Frequency].Value);
				}
				grdPredicted.Values = currentPredictedValues;

				// DoUpdate Client-Specific-Grid

				var currentClientSpecificValues = new List<Nullable<double>>();

				foreach (double freq in data.Frequencies)
				{
					currentClientSpecificValues.Add(data.ValuesClientSpecific[freq]);
				}

				grdClientSpecific.Values = currentClientSpecificValues;

				// FIT shows the predicted measurement condition in its own label. Other types put
				// it into the radio text as "{0} ({1})" and clear both the text and the token of
				// the label.
				switch (_remDataType)
				{
					case RemDataType.FIT:
						rdbPredicted.Token = Tokens.LBL_REM_PREDICTED;
						lblPredictedMeasurementCondition.Token = data.PredictedMeasurementCondition;
						break;
					default:
						rdbPredicted.Token = new Token("{0} ({1})", Tokens.LBL_REM_PREDICTED, data.PredictedMeasurementCondition);
						lblPredictedMeasurementCondition.Text = null;
						lblPredictedMeasurementCondition.Token = null;
						break;
				}

				var clientSpecificDate = data.ClientSpecificRemDataModificationDate;
				// When a modification date is present, it is appended in parentheses to the
				// client-specific label.
				if (String.IsNullOrEmpty(clientSpecificDate))
				{
					rdbClientSpecific.Token = Tokens.LBL_REM_CLIENT_SPECIFIC;
				}
				else
				{
					rdbClientSpecific.Token = new Token("{0} ({1})", Tokens.LBL_REM_CLIENT_SPECIFIC, clientSpecificDate);
				}
				// Any source other than ClientSpecific selects the predicted button.
				if (data.Source == RemDataSource.ClientSpecific)
				{
					rdbClientSpecific.Selected = true;
				}
				else
				{
					rdbPredicted.Selected = true;
				}

				var measurementConditions = data.MeasurementConditions;
				// With no conditions the selector is hidden and its old items are left in place.
				if (measurementConditions.Count > 0)
				{
					sel1MeasurementCondition.Items.Clear();

					foreach (var measurementCondition in measurementConditions)
					{
						sel1MeasurementCondition.Items.Add(new Item(measurementCondition));
					}
					sel1MeasurementCondition.SelectedIndex = data.MeasuredMeasurementConditionIndex;

					sel1MeasurementCondition.Visible = _remDataType == RemDataType.FIT;

					// The enabled state is computed only here. For example, with two conditions
					// and Predicted selected, a FIT selector is visible but disabled until the
					// next update.
					sel1MeasurementCondition.Enabled = measurementConditions.Count > 1 && rdbClientSpecific.Selected;
				}
				else
				{
					sel1MeasurementCondition.Visible = false;
				}

				grdClientSpecific.ValueChanged += GrdClientSpecific_ValueChanged;
			}
		}

		private void Sel1MeasurementCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Writes the chosen position straight back as the measured condition index, which
			// DoUpdate uses to restore the selection.
			Session.Client.RemData[_remDataType][_side].Data.MeasuredMeasurementConditionIndex = sel1MeasurementCondition.SelectedIndex;

		}

		private void RemData_NodeChanged(object sender, EventArgs e)
		{
			DoUpdate();
		}
	}
}
