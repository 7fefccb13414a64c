/*
 * Modal dialog shown when the stored user preferences report a new programming device. It builds
 * one checkbox per preference band from the session's preferences editor, filtered by a page
 * configuration. The controls are rebuilt whenever a control changes or the editor raises
 * NodeChanged. DoInitialize must set the editor before OnActivate subscribes to it; disposal
 * unsubscribes and reloads the stored preferences.
 */
using System;
using System.Collections.Generic;

using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;

namespace Evvonex.Gui.Presenters.V01
{
	public class NoProgrammingDeviceDialogPresenter : BaseModalDialogPresenter
	{
		private IPreferencesEditor _preferencesEditor;

		public ILabel lblWarning;
		public ILabel lblMessage;

		/// <summary>
		/// The preferences store is opened only for this check. The presenter is created only when
		/// the flag is set, and is disposed once Show returns.
		/// </summary>
		internal static void ShowIfNeeded(Presenter owner)
		{
			using (NoahUserPreferences prefs = FacadeV01.GetDisposableNoahUserPreferencesStore())
			{
				if (prefs.HasNewProgrammingDevice)
				{
					using (NoProgrammingDeviceDialogPresenter presenter = PresenterProvider.CreateAndInitializePresenter<NoProgrammingDeviceDialogPresenter>(owner, "NoProgrammingDeviceDialogView"))
					{
						presenter.Show();
					}
				}
			}
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();

			_preferencesEditor = Session.Preferences.Editor;

			CreateDynamicControls();
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			_preferencesEditor.NodeChanged += Preferences_NodeChanged;
		}

		protected override void DoDisposeManagedResources()
		{
			_preferencesEditor.NodeChanged -= Preferences_NodeChanged;
			// Changes not applied with OK are dropped, so the next opening shows the stored preferences.
			_preferencesEditor.Data.LoadPreferences();
			base.DoDisposeManagedResources();
		}

		public override bool IsModalDialog(Evvonex.Gui.Views.IViewContainer viewContainer)
		{
			return true;
		}

		protected override void TriggerClicked(ITrigger trigger)
		{
			// Only OK applies the edited preferences; every trigger then goes to the base
			// handling.
			if (trigger == btnOK)
			{
				_preferencesEditor.Data.ApplyChanges();
			}

			base.TriggerClicked(trigger);
		}

		protected override Band CreateBand(Evvonex.Gui.Common.IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, object bandSetKey)
		{
			return new SingleColumnBand(blBand as Evvonex.Gui.Common.ISingleGroupBand, group);
		}

		protected override void OnDynamicControlChanged(IControl control, Band band, Evvonex.Gui.Common.Dynamic.Group group)
		{
			if (!CreatingDynamicControls)
			{
				// The change goes to the preferences list, and the controls are rebuilt so they
				// reflect the updated preferences.
				OnDynamicControlChanged(control, band, group, _preferencesEditor.Data.Preferences);

				this.CreateDynamicControls();
			}
		}

		private void CreateDynamicControls()
		{
			List<Evvonex.Gui.Common.IBand> bands = new List<Evvonex.Gui.Common.IBand>();

			foreach (Evvonex.Gui.Common.ISingleGroupBand preference in _preferencesEditor.Data.Preferences)
			{
				bands.Add(preference);
			}

			// Only bands listed for this page configuration are kept. The warning label is hidden
			// after every rebuild.
			bands = Evvonex.Gui.Common.Dynamic.DynamicPageConfiguration.FilterBandsByPageConfiguration("AllFamilies",
				bands, "PreferencesHardware_NewInstall");

			CreateDynamicControls("ProgrammingDevice", bands, "AllFamilies", "PreferencesHardware_NewInstall");

			lblWarning.Visible = false;
		}

		void Preferences_NodeChanged(object sender, EventArgs e)
		{
			CreateDynamicControls();
		}
	}
}
