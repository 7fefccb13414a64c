/*
 * Base presenter for volume-learning pages that shows one bar chart per ear side. The view hands
 * over its charts, "no data" labels and group boxes through setter-only properties, which file
 * them into dictionaries keyed by Side. Initialization makes each chart a bar graph and sets its
 * dB format strings. UpdateChart then reads the session's learning data for each side and either
 * plots one bar per slot or hides the chart and shows why no data exists.
 */
using System;
using System.Collections.Generic;

using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
	public abstract class BaseLearningPagePresenter : BasePagePresenter
	{
		public ILabel lblDisposition;

		/// <summary>
		/// Every side must be assigned before DoInitialize, because reading a Dictionary entry that
		/// was never set throws KeyNotFoundException.
		/// </summary>
		public IChart chartRight { set { Charts[Side.Right] = value; } }
		public IChart chartLeft { set { Charts[Side.Left] = value; } }

		public ILabel lblNoDataAvailableRight { set { Labels[Side.Right] = value; } }
		public ILabel lblNoDataAvailableLeft { set { Labels[Side.Left] = value; } }

		public IGroupBox gpxChartRight { set { GroupBoxes[Side.Right] = value; } }
		public IGroupBox gpxChartLeft { set { GroupBoxes[Side.Left] = value; } }

		protected IDictionary<Side, IChart> Charts = new Dictionary<Side, IChart>();
		protected IDictionary<Side, IGroupBox> GroupBoxes = new Dictionary<Side, IGroupBox>();
		protected IDictionary<Side, ILabel> Labels = new Dictionary<Side, ILabel>();

		protected override void DoInitialize()
		{
			base.DoInitialize();

			foreach (Side side in Sides.Both)
			{
				Charts[side].Type = ChartType.BarGraph;
			}

			UpdateChartFormatStrings();
		}

		protected void UpdateChartFormatStrings()
		{
			foreach (Side side in Sides.Both)
			{
				// Both formats end in the localized dB unit, so axis labels and tooltips show
				// values in decibels.
				Charts[side].YAxisFormatString = "<DATA_VALUE:0> " + Tokens.LBL_UNIT_DB.Text;
				Charts[side].ToolTipFormatString = "{3:0.0} " + Tokens.LBL_UNIT_DB.Text;
			}
		}

		protected virtual void UpdateChart()
		{
			ILearningData learningData = Session.Fitting.Logging.Learning.Data;

			foreach (Side side in Sides.Both)
			{
				if (learningData.GetAvailableSides(LearningType.Volume).Contains(side))
				{
					// Points are cleared first so repeated calls rebuild the chart instead of
					// adding to it.
					Charts[side].Points.Clear();

					VolumeLearningValues learningValues = learningData.GetLearningValues<VolumeLearningValues>(LearningType.Volume, side);
					IList<Token> bandNames = learningData.GetSlotList(Sides.Both);
					IList<Token> sideBandNames = learningData.GetSlotList(side);

					// The loop runs over the slot list for both sides, so each chart gets the same
					// number of bars. If 5 slots exist but this side has 3 deltas, it draws 3 real
					// bars and 2 placeholders.
					for (int slot = 0; slot < bandNames.Count; slot++)
					{
						if (slot < learningValues.Deltas.Count)
						{
							// This relies on the side's own slot list having at least Deltas.Count
							// entries.
							Charts[side].Points.Add(sideBandNames[slot].Text, learningValues.Deltas[slot]);
						}
						else
						{
							string placeHolderText = Tokens.SEPARATOR_MDASH.Text;

							// Points are keyed by label, so each extra placeholder gets one more
							// trailing space: the dash, then the dash plus a space, and so on.
							while (Charts[side].Points.ContainsKey(placeHolderText))
							{
								placeHolderText += ' ';
							}
							Charts[side].Points.Add(placeHolderText, 0d);
						}
					}

					Charts[side].YRangeMinimum = learningValues.Min;
					Charts[side].YRangeMaximum = learningValues.Max;
					Charts[side].Visible = true;
					Labels[side].Visible = false;
					GroupBoxes[side].Visible = true;
				}
				else
				{
					Charts[side].Visible = false;

					// A side present in the session but without learning data keeps its box and
					// shows the reason. A side absent from the session hides the whole box.
					if (Session.AvailableSides.Contains(side))
					{
						Labels[side].Token = learningData.GetReasonForNoDataAvailable(LearningType.Volume, side);
						Labels[side].Visible = true;
						GroupBoxes[side].Visible = true;
					}
					else
					{
						Labels[side].Visible = false;
						GroupBoxes[side].Visible = false;
					}
				}
			}
		}
	}
}
