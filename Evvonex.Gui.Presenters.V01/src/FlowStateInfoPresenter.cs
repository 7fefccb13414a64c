using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// Shows and or editing datas from the FlowInformation.
	/// </summary>
	public class FlowStateInfoPresenter : BasePresenter
	{
		/// <summary>
		/// Occurs when the FlowInformation changes.
		/// </summary>
		public event EventHandler FlowInformationChanged;

		public ILabel lblHIName;
		public IProgress progressBar;

		private IFlowInformation _flowInformation;

		/// <summary>
		/// Gets the side of the flow information.
		/// </summary>
		public Side Side
		{
			get
			{
				// Side.None when there is no flow information or it carries no side.
				if (HasFlowSideInformation)
				{
					return FlowSideInformation.Side;
				}
				else
				{
					return Side.None;
				}
			}
		}

		/// <summary>
		/// Gets or sets the flow information.
		/// This can be null using <see cref="HasFlowInformation"/> to detect this.
		/// </summary>
		public IFlowInformation FlowInformation
		{
			get
			{
				return _flowInformation;
			}
			set
			{
				// The event fires only when a different instance is set. Assigning the same
				// instance raises nothing, and setting null after a value counts as a change.
				if (_flowInformation != value)
				{
					_flowInformation = value;
					OnFlowInformationChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets if flow information exists.
		/// </summary>
		public bool HasFlowInformation { get { return FlowInformation != null; } }


		/// <summary>
		/// Gets the flow information as <see cref="IFlowSideInformation"/>.
		/// </summary>
		public IFlowSideInformation FlowSideInformation { get { return FlowInformation as IFlowSideInformation; } }

		/// <summary>
		/// Gets whether flow information exists and is a <see cref="IFlowSideInformation"/>.
		/// </summary>
		public bool HasFlowSideInformation { get { return FlowSideInformation != null; } }

		/// <summary>
		/// Gets or sets the use page name of dynamic controls.
		/// </summary>
		public virtual String PageName { get; set; }
		
		/// <summary>
		/// Constructs an instance.
		/// </summary>
		public FlowStateInfoPresenter()
		{
			// Page name for dynamic controls unless a subclass sets another.
			PageName = "Default";
		}

		/// <summary>
		/// Creates a dynamic band and converts it to GUI level type if needed.
		/// </summary>
		/// <param name="blBand">The BL band.</param>
		/// <param name="groupTemplate">The group template.</param>
		/// <param name="bandSetKey">The band set key.</param>
		/// <returns>The Gui Level type of the band.</returns>
		protected override Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group groupTemplate, object bandSetKey)
		{
			// Each band is wrapped as a single column, then disabled when the flow information is
			// read only.
			return ConvertInformationType(new SingleColumnBand(blBand as ISingleGroupBand, groupTemplate));
		}

		// ReSharper disable RedundantNameQualifier
		/// <summary>
		/// Updates all controls.
		/// </summary>
		protected internal virtual void UpdateControls()
		{
			// HI name and view side need side information. Dynamic controls and progress are
			// refreshed for any flow information, which must be set.
			if (HasFlowSideInformation)
			{
				UpdateHIName(false);
				
				IFlowStateInfo flowStateInfo = this.View as IFlowStateInfo;
				if (flowStateInfo != null)
				{
					flowStateInfo.Side = this.Side;
				}
			}
			UpdateDynamicControls();
			UpdateProgress();			
		}

		/// <summary>
		/// Creates all controls at once.
		/// </summary>
		protected internal virtual void CreateControls()
		{
			if (HasFlowSideInformation)
			{
				UpdateHIName(false);
				IFlowStateInfo flowStateInfo = this.View as IFlowStateInfo;
				if (flowStateInfo != null)
				{
					flowStateInfo.Side = this.Side;
				}
			}

			// Creates controls for information, decisions and actions, in that order.
			CreateDynamicControls(DynamicBandList);

			UpdateProgress();
		}
		// ReSharper restore RedundantNameQualifier

		/// <summary>
		/// Initializes a custom control presenter before it is initialized. Can be used to set values to the
		/// presenter before it runs open (e.g. during dynamic control creation). This method is
		/// optional and may not be implemented.
		/// </summary>
		/// <param name="presenter">The custom control presenter to initialize.</param>
		protected override void OnCustomControlPresenterInitializing(Presenter presenter)
		{
			// Side-aware child presenters receive this side, or Side.None, before the base
			// initialization of the child.
			var sideAwarePresenter = presenter as ISideAware;
			if (sideAwarePresenter != null)
				sideAwarePresenter.Side = Side;

			base.OnCustomControlPresenterInitializing(presenter);
		}

		/// <summary>
		/// Event handler that will be called when the flow information changes (<see cref="FlowInformation"/>).
		/// </summary>
		/// <param name="e">The event args.</param>
		protected internal virtual void OnFlowInformationChanged(EventArgs e)
		{
			if (FlowInformationChanged != null)
			{
				FlowInformationChanged(this, e);
			}
		}

		/// <summary>
		/// Called when a dynamic control changes its value.
		/// Updates the selected item of the matching decision or triggers the matching action.
		/// </summary>
		/// <param name="control">The changed control or null</param>
		/// <param name="band">The current band or null</param>
		/// <param name="group">The current group.</param>
		protected override void OnDynamicControlChanged(IControl control, Band band, Group group)
		{
			base.OnDynamicControlChanged(control, band, group);
			try
			{
				// Changes raised while controls are being built are ignored, so building them does
				// not write selections back.
				if (!CreatingDynamicControls && control != null && band != null && group != null && FlowInformation != null)
				{
					bool changed = false;
					// Only the first decision with a matching group id takes the selection. A
					// control that is not ISelectOne leaves changed false.
					foreach (ISingleGroupBand infoBand in FlowInformation.DecisionList)
					{
						if (infoBand !=null && infoBand.Group != null && infoBand.Group.Id == group.Id)
						{
							if (control is ISelectOne)
							{
                                var selectOne = (ISelectOne)control;
                                if (selectOne.SelectedItem != null)
                                {
                                    infoBand.Group.SelectedItemId = selectOne.SelectedItem.Id;
                                    Log.DebugFlow("Updated the value ('{2}') in dynamic controls for band: '{0}' and group: '{1}'.", band.Id, group.Id, selectOne.SelectedItem.Id);
                                }
                                else
                                {
                                    // An empty selection clears SelectedItemId instead of keeping
                                    // the previous id.
                                    infoBand.Group.SelectedItemId = null;
                                    Log.DebugFlow("Updated the value with <null> in dynamic controls for band: '{0}' and group: '{1}'.", band.Id, group.Id);
                                }
								changed = true;
								break;
							}
						}
					}

					// check some action group
					foreach (ISingleGroupBand infoBand in FlowInformation.ActionList)
					{
						// Every matching action runs, because this loop does not stop at the first
						// match.
						if (infoBand != null && infoBand.Group != null && infoBand.Group.Id == group.Id)
						{
							Log.DetailedFlow("Action {0} triggered.", group.Id);
							// The wait cursor is switched on before the action and is not switched
							// off here.
							Context.ShowWaitCursor(true);
							infoBand.Group.DoAction();
							changed = true;
						}
					}

					if (!changed)
					{
						// An unmatched change is only logged, not thrown.
						Log.Error("Unable to update value in dynamic controls. Either band: '{0}' or group: '{1}' not found.", band.Id, group.Id);
					}
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Failed to update value in dynamic controls with band: '{0}' and group: '{1}'.", band.Id, group.Id);
				// Rethrown after logging so the caller sees the failure.
				throw;
			}
		}

		/// <summary>
		/// Gets the dynamic controls band set key.
		/// </summary>
		protected virtual String DynamicControlsBandSetKey { get { return "InformationsAndDecisions"; } }

		/// <summary>
		/// Gets the dynamic controls hi family name filter.
		/// </summary>
		protected virtual String HiFamilyName { get { return "AllFamilies"; } }

		/// <summary>
		/// Updates the hi name label.
		/// </summary>
		internal void UpdateHIName()
		{
			UpdateHIName(true);
		}

		/// <summary>
		///	Updates the DynamicControls.
		/// </summary>
		internal void UpdateDynamicControls()
		{
			RefreshDynamicControls(DynamicControlsBandSetKey, DynamicBandList);
		}

		/// <summary>
		/// Updates the progress information.
		/// </summary>
		internal void UpdateProgress()
		{
			UpdateProgress(true);
		}

		/// <summary>
		/// Converts the information type.
		/// </summary>
		/// <param name="band">The band.</param>
		/// <returns>The converted band.</returns>
		private SingleColumnBand ConvertInformationType(SingleColumnBand band)
		{
			try
			{
				if (band != null)
				{
					foreach (var group in band.Groups)
					{
						// When read only, every group and its items are disabled; otherwise their
						// enabled state stays as created. FlowInformation must be set here.
						if (FlowInformation.IsReadOnly)
						{
							group.IsEnabled = false;
						}

						if (group.Items != null)
						{
							foreach (var listedItem in group.Items)
							{
								if (FlowInformation.IsReadOnly)
								{
									listedItem.IsEnabled = false;
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Failed to convert InformationType in GUI role");
				throw;
			}
			// A null band is returned unchanged.
			return band;
		}



		/// <summary>
		/// Updates the hi name label and updates the layout on request.
		/// </summary>
		/// <param name="doLayouting"></param>
		private void UpdateHIName(bool doLayouting)
		{
			// Update HI Name
			if (!String.IsNullOrEmpty(FlowSideInformation.HINameId))
			{
				// FlowSideInformation must be set; the public overload does not check it.
				Token token = TranslationHelper.GetToken(FlowSideInformation.HINameId);

				var serial = FlowSideInformation.HISerialNumber;
				if (!String.IsNullOrEmpty(serial))
				{
					// With a serial number the label reads name, em dash, serial, e.g. name —
					// 1234.
					token = new Token("{0} {1} {2}", token, Tokens.SEPARATOR_MDASH, serial);
				}

				lblHIName.Token = token;				
			}
			else
			{
				// Without a name id the label shows the none token.
				lblHIName.Token = Tokens.LBL_END_NONE;
			}
		}

		/// <summary>
		/// Creates the dynamics control in _panels.
		/// </summary>
		private void CreateDynamicControls(List<ISingleGroupBand> list)
		{
			if (list.Count > 0)
			{
                // An empty band list creates no controls.
                CreateDynamicControls(DynamicControlsBandSetKey, list.ConvertAll<IBand>(band => band), HiFamilyName, PageName);
			}
		}

		/// <summary>
		/// Gets the list of dynamic bands of the flow controller.
		/// </summary>
		private List<ISingleGroupBand> DynamicBandList
		{
			get
			{
				// A new list on each access, in information, decision, action order.
				var ret = new List<ISingleGroupBand>();
				ret.AddRange(FlowInformation.InformationList);
				ret.AddRange(FlowInformation.DecisionList);
				ret.AddRange(FlowInformation.ActionList);
				return ret;
			}
		}

		/// <summary>
		/// Updates the progress bars and layouts them on request.
		/// </summary>
		/// <param name="doLayouting"></param>
		private void UpdateProgress(bool doLayouting)
		{
			// The value is written only while progress is shown, so a hidden bar keeps its last
			// value.
			progressBar.Visible = FlowInformation.HasProgress;
			if (FlowInformation.HasProgress)
			{
				progressBar.Value = FlowInformation.ProgressPercent;
			}
		}
	}
}
