/*
 * Entry page of a remote fitting flow. The visibility and enabled state of its action buttons
 * follow the action bands offered by the flow controller and the current state information. It
 * shows the input level either as text or, when a decision exists, as a selection list taken from
 * the first decision band. It focuses the first suitable button. Buttons are tied to band ids
 * through _triggers; a click finds the band with the button's id and runs its group action, and
 * help opens the help command.
 */
namespace Evvonex.Gui.Presenters.V01 {
	using System;
	using System.Collections.Generic;

	using Evvonex.Common;
	using Evvonex.Gui.BLFacade.V01.Data;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Common.Dynamic;
	using Evvonex.Gui.Common.WinForms;
	using DynamicItem = Evvonex.Gui.Common.Dynamic.Item;
	using Evvonex.Vcl.Common;
	using Evvonex.Localization;

	/// <summary>
	/// Entrance presenter to REUG or REAG fitting.
	/// </summary>
	public class RemFit1PagePresenter : BaseRemFitPagePresenter {
		public ITrigger btnRight;
		public ITrigger btnBoth;
		public ITrigger btnLeft;
		public ITrigger btnStop;
		public ILabel lblInputLevel;
		public ISelectMany selmInputLevel;
		public ITrigger btnHelp;
		public ITrigger btnSkip;

		/// <summary>
		/// Maps band ids to buttons. The key is also stored in each button's Tag. "help" is added
		/// after the Tag and click loop, so it has no Tag and no action handler, yet it still takes
		/// part in the visibility pass.
		/// </summary>
		private BaseDictionary<string, ITrigger> _triggers;

		#region initialization

		protected override void DoInitialize() {
			base.DoInitialize();

			// register to events
			this.selmInputLevel.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(selmInputLevel_SelectionChanged);

			// create map < BLFP-ID, Trigger >
			_triggers = new BaseDictionary<string, ITrigger> {
				{ "both", this.btnBoth }, { "right", this.btnRight }, { "left", this.btnLeft }, { "stop", this.btnStop }, { "skip", this.btnSkip }
			};
			foreach (KeyValuePair<string, ITrigger> trigger in _triggers) {
				trigger.Value.Tag = trigger.Key;
				trigger.Value.Click += new EventHandler(this.btnAction_Click);
			}

			// add help button
			this.btnHelp.Click += this.btnHelp_Click;
			_triggers.Add("help", this.btnHelp);
		}

		#endregion initialization

		#region overridden methods

		protected internal override void UpdateControls() {
			base.UpdateControls();

			// visibility and enabled state of buttons depending on the actions available in this page.
			List<ISingleGroupBand> actionList = this.Parent.FlowController.ActionList;
			// The label is cleared and the list hidden first, so text from an earlier state does
			// not remain when no level is found.
			this.lblInputLevel.Text = null;
			this.lblInputLevel.Token = null;
			this.selmInputLevel.Visible = false;
			if (StateInformation != null) {
				// The state's actions are added to the flow controller's actions, so a button can
				// match a band from either source.
				actionList.AddRange(StateInformation.ActionList);
				List<Token> informationIdList = StateInformation.InformationIdList;
				List<ISingleGroupBand> informationList = StateInformation.InformationList;
				List<ISingleGroupBand> decisionList = StateInformation.DecisionList;

				// search for input level
				this.lblInputLevel.Token = null;
				// A measured input level is shown as "name value". If a decision exists, that text
				// is replaced by the decision's name with a trailing space, and the selection list
				// is shown instead.
				Token? inputLevel = StateInformation.GetInformationValue("ID_REMF_I_REUG_LEVEL");
				if (inputLevel != null) {
					this.lblInputLevel.Token = new Token("{0} {1}", StateInformation.GetInformationName("ID_REMF_I_REUG_LEVEL"), inputLevel.Value);
				}
				if (decisionList.Count > 0) {
					this.lblInputLevel.Token = new Token("{0} ", StateInformation.GetInformationName("ID_REMF_D_REAG_LEVEL"));
					IList<IItem> items = decisionList[0].Group.Items;
					// Copies item i of the first decision group onto list entry i. The decision
					// group must therefore have at least as many items as selmInputLevel.
					for (int i = 0; i < this.selmInputLevel.Items.Count; i++) {
						this.selmInputLevel.Items[i].Token = items[i].Name;
						this.selmInputLevel.Items[i].Enabled = items[i].IsEnabled;
						this.selmInputLevel.Items[i].Selected = items[i].IsSelected;
					}

					this.selmInputLevel.Visible = true;
				}
			}

			ITrigger firstButton = null;
			foreach (KeyValuePair<string, ITrigger> trigger in _triggers) {
				// A button is shown only when an action band has the same id as its key, and it is
				// enabled as that band's group is.
				ISingleGroupBand band = actionList.Find((actionBand) => {
					return actionBand.Id == trigger.Key;
				});
				if (band != null) {
					trigger.Value.Visible = true;
					trigger.Value.Enabled = band.Group.IsEnabled;
					if (trigger.Value.Enabled && firstButton == null) {
						if (trigger.Value != btnHelp) {
							// Rule for the focus button: help never qualifies; "both" only when
							// neither side has a measurement; "right" or "left" only when that
							// side has none; stop and skip always qualify. For example, with only
							// the right side measured, right and both are passed over and left
							// gets focus.
							if (trigger.Value != btnBoth || (measurementExists(Side.Left) == false && measurementExists(Side.Right) == false)) {
								if (trigger.Value != btnRight || (measurementExists(Side.Right) == false)) {
									if (trigger.Value != btnLeft || (measurementExists(Side.Left) == false)) {
										firstButton = trigger.Value;
									}
								}
							}
						}
					}
				} else {
					trigger.Value.Visible = false;
				}
			}

			if (firstButton != null) {
				// Focus is set only once the application is idle.
				this.Context.RunWhenIdle(() => firstButton.Focus());
			}
		}

		private bool measurementExists(Evvonex.Common.Side side) {
			// The side information is disposed after the check. A side counts as measured when the
			// group id of its first information band is one of the four ids below; an empty list
			// gives null and so false.
			using (IFlowSideInformation sideInformation = Parent.FlowController.GetDisposableStateSideInformation(side)) {
				List<ISingleGroupBand> informationList = sideInformation.InformationList;
				String firstElementId = informationList.Count > 0 ? informationList[0].Group.Id : null;
				if (firstElementId == "ID_REMF_I_TUBECALFINISHED" ||
					firstElementId == "ID_REMF_I_REUGFINISHED" ||
					firstElementId == "ID_REMF_I_REUGOLDMEASUREMENTEXISTS" ||
					firstElementId == "ID_REMF_I_REAGFINISHED") {
					return true;
				} else {
					return false;
				}
			}
		}

		protected override void OnInformationListChanged_Common() {
			base.OnInformationListChanged_Common();
		}

		#endregion overridden methods

		#region event handling

		private void selmInputLevel_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// Reverse of the copy in UpdateControls, using the same index mapping into the first
			// decision group.
			IList<IItem> items = this.StateInformation.DecisionList[0].Group.Items;
			for (int i = 0; i < this.selmInputLevel.Items.Count; i++) {
				items[i].IsSelected = this.selmInputLevel.Items[i].Selected;
			}
		}

		void btnAction_Click(Object sender, EventArgs e) {
			// The state's actions and the flow controller's actions are searched by the Tag string
			// set in DoInitialize. When no band matches, the click does nothing.
			List<ISingleGroupBand> actionList = this.StateInformation.ActionList;
			actionList.AddRange(Parent.FlowController.ActionList);
			ISingleGroupBand action = actionList.Find((band) => {
				return band.Id == ((ITrigger)sender).Tag as String;
			});
			if (action != null) {
				action.Group.DoAction();
			}
		}

		void btnHelp_Click(object sender, EventArgs e) {
			ComplexCommand command = this.Context.ActionManager.GetCommand<ComplexCommand>(Constants.Commands.CallHelp.ToString());
			command.CommandOptions = new Evvonex.Gui.Common.WinForms.HelpHelper.Options() {
				FileNamePart = Parent.StateInformation.HelpFileNamePart,
				Topic = Parent.StateId.Split('.')[0]
			};
			command.Execute();
		}

		private void StateInformation_Changed(object sender, EventArgs e) {
			this.UpdateControls();
		}

		private void UpdateMeasurementInfo() {
			if (this.StateInformation != null) {
				int infoId = this.StateInformation.InformationIdList.Count;
			}
		}
		#endregion event handling
	}
}
