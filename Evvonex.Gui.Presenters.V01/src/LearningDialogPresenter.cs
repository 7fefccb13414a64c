/*
 * Modal dialog presenter in which the user picks the sides and slots of volume learning to keep,
 * then accepts or rejects them. DoInitialize fills the "gain changes since" labels, draws the
 * chart, builds one checkbox per slot band and restores the side selection. Its handlers are wired
 * only after that setup is done. Changing a side or a checkbox writes straight into the session's
 * learning data, then redraws the chart and re-evaluates the accept button. Accept applies the
 * selected learning and Reject discards all of it; both close the dialog.
 */
using System;
using System.Collections.Generic;

using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
	#region Setup

	public class LearningDialogPresenter : BaseLearningPagePresenter
	{
		/// <summary>
		/// Key of the slot checkbox band set. CreateDynamicControls, SidesChanged and
		/// UpdateAcceptButton all look it up by this key.
		/// </summary>
		const string _bandsetKey_ProgramBands = "ProgramBands";

		public ILabel lblGainChangesSinceRight;
		public ILabel lblGainChangesSinceLeft;

		public ISelectOne socSides;

		public IBool rdbBoth;
		public IBool rdbRight;
		public IBool rdbLeft;

		public ITrigger btnAccept;
		public ITrigger btnReject;

		public override bool IsModalDialog(Evvonex.Gui.Views.IViewContainer viewContainer)
		{
			return true;
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();

			ILearningData learningData = Session.Fitting.Logging.Learning.Data;

			Evvonex.Common.Sides availableSides = learningData.GetAvailableSides(Evvonex.Gui.BLFacade.LearningType.Volume);
			if (!availableSides.HasBoth)
			{
				availableSides.ToSide();
			}
			else
			{
				Side preferredSide = learningData.PreferredSide;
			}

			if (availableSides.HasRight)
			{
				lblGainChangesSinceRight.Token = Token.MergeWithColon(Tokens.LBL_DL_GAIN_CHANGES_SINCE, learningData.GetLearningValues<VolumeLearningValues>(LearningType.Volume, Side.Right).StartDate);
			}

			if (availableSides.HasLeft)
			{
				lblGainChangesSinceLeft.Token = Token.MergeWithColon(Tokens.LBL_DL_GAIN_CHANGES_SINCE, learningData.GetLearningValues<VolumeLearningValues>(LearningType.Volume, Side.Left).StartDate);
			}

			UpdateChart();

			List<ISingleGroupBand> bands = learningData.GetSlotBandList(LearningType.Volume);
			if (bands.Count > 0)
			{
				// No controls are built when there are no slot bands. The band configuration is
				// chosen by the marketing family of the preferred side's instrument.
				CreateDynamicControls(_bandsetKey_ProgramBands, bands, Session[Session.PreferredSide].Instrument.Data.MarketingFamily.Id, "LearningDialogSlots");
			}

			Evvonex.Common.Sides selectedSides = learningData.GetSelectedSides(LearningType.Volume);
			// Selector index 0 means both sides, 1 right and 2 left. SidesChanged and
			// btnAccept_Click use the same mapping, so all three must change together. If no case
			// matches, the index is left as it was.
			if (selectedSides.HasBoth && availableSides.HasBoth)
			{
				socSides.SelectedIndex = 0;
			}
			else if (selectedSides.HasRight && availableSides.HasRight)
			{
				socSides.SelectedIndex = 1;
			}
			else if (selectedSides.HasLeft && availableSides.HasLeft)
			{
				socSides.SelectedIndex = 2;
			}

			Evvonex.Common.Sides selectableSides = learningData.GetSelectableSides(LearningType.Volume);
			// A radio button is enabled only if the learning data allows that side and data is
			// available for it.
			rdbBoth.Enabled = selectableSides.Contains(Sides.Both) && availableSides.HasBoth;
			rdbLeft.Enabled = selectableSides.Contains(Sides.Left) && availableSides.HasLeft;
			rdbRight.Enabled = selectableSides.Contains(Sides.Right) && availableSides.HasRight;

			// Subscribing after the index is set means the initial selection does not fire
			// SidesChanged.
			socSides.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(SidesChanged);
			btnAccept.Click += new EventHandler(btnAccept_Click);
			btnReject.Click += new EventHandler(btnReject_Click);
		}

		#endregion

		#region Dynamic Controls

		protected override Evvonex.Gui.Common.Dynamic.Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, object bandSetKey)
		{
			// Only single-group bands become a single-column band; every other band kind yields
			// null.
			if (blBand is ISingleGroupBand)
			{
				Evvonex.Gui.Common.Dynamic.SingleColumnBand band = new Evvonex.Gui.Common.Dynamic.SingleColumnBand(blBand as ISingleGroupBand, group);
				return band;
			}

			return null;
		}

		protected override void OnDynamicControlChanged(Evvonex.Vcl.Common.IControl control, Evvonex.Gui.Common.Dynamic.Band band, Evvonex.Gui.Common.Dynamic.Group group)
		{
			// Changes raised while the controls are being built are not written back to the
			// learning data. The accept button is still updated.
			if (!CreatingDynamicControls)
			{
				ILearningData learningData = Session.Fitting.Logging.Learning.Data;

				IBool cbx = (IBool)control;

				int slotIndex = 0;

				// slotIndex is the band's position in the slot list. For example, if the third
				// band matches the group, slot 2 is set. A checked box selects Items[1] and an
				// unchecked one selects Items[0].
				foreach (ISingleGroupBand blBand in learningData.GetSlotBandList(LearningType.Volume))
				{
					if (blBand.Id == group.Id)
					{
						blBand.Group.SelectedItemId = cbx.Selected ? group.Items[1].Id : group.Items[0].Id;
						Session.Fitting.Logging.Learning.Data.SetSlotSelected(LearningType.Volume, slotIndex, cbx.Selected);

						UpdateChart();

						break;
					}

					slotIndex++;
				}
			}

			UpdateAcceptButton();
		}

		#endregion

		#region Event Handlers

		void SidesChanged(object sender, EventArgs e)
		{
			Evvonex.Common.Sides selectedSides;
			switch (socSides.SelectedIndex)
			{
				case 0:
					selectedSides = Sides.Both;
					break;
				case 1:
					selectedSides = Sides.Right;
					break;
				case 2:
					selectedSides = Sides.Left;
					break;
				default:
					// An unknown index passes default(Sides) to the learning data.
					selectedSides = default(Sides);
					break;
			}

			ILearningData learningData = Session.Fitting.Logging.Learning.Data;
			learningData.SetSelectedSides(LearningType.Volume, selectedSides);

			List<ISingleGroupBand> bands = learningData.GetSlotBandList(LearningType.Volume);

			BandSet bandSet;
			this.BandSets.TryGetValue(_bandsetKey_ProgramBands, out bandSet);

			// Choosing sides can change which slots are enabled and selected, so each checkbox is
			// refreshed from the band at the same position. Nothing is refreshed if no band set
			// exists.
			for (int i = 0; bandSet != null && i < bandSet.Count; ++i)
			{
				IBool element = bandSet[i].Groups[0].Control as IBool;
				element.Enabled = bands[i].Group.IsEnabled;
				element.Selected = bands[i].Group.Items[1].IsSelected;
			}

			UpdateChart();
			UpdateAcceptButton();
		}

		void UpdateAcceptButton()
		{
			// Accept stays disabled unless at least one slot checkbox is checked, and also when
			// the band set is missing.
			bool atLeasetOneSelected = false;

			BandSet bands;
			BandSets.TryGetValue(_bandsetKey_ProgramBands, out bands);

			if (bands != null)
			{
				foreach (Band band in bands)
				{
					if (band.Groups != null && (band.Groups.Count > 0))
					{
						IControl control = band.Groups[0].Control;
						if (control != null)
						{
							IBool bool_ = control as IBool;
							if ((bool_ != null) && bool_.Selected)
							{
								atLeasetOneSelected = true;
								break;
							}
						}
					}
				}
			}

			btnAccept.Enabled = atLeasetOneSelected;
		}

		void btnAccept_Click(object sender, EventArgs e)
		{
			// The current side choice is written again before applying. An unknown index leaves
			// the stored selection unchanged.
			switch (socSides.SelectedIndex)
			{
				case 0:
					Session.Fitting.Logging.Learning.Data.SetSelectedSides(LearningType.Volume, Sides.Both);
					break;
				case 1:
					Session.Fitting.Logging.Learning.Data.SetSelectedSides(LearningType.Volume, Sides.Right);
					break;
				case 2:
					Session.Fitting.Logging.Learning.Data.SetSelectedSides(LearningType.Volume, Sides.Left);
					break;
				default:
					break;
			}

			Session.Fitting.Logging.Learning.Data.ApplySelectedLearning();

			Close();
		}

		void btnReject_Click(object sender, EventArgs e)
		{
			Session.Fitting.Logging.Learning.Data.RejectAllLearning();

			Close();
		}

		#endregion
	}
}
