/*
 * Shows the preferences as a modal dialog with one page per category, some added only when the
 * preference data allows it, plus OK, Cancel and Reset buttons. Pages work through the session's
 * preferences editor. OK applies each page and then the editor inside one session update, reloads
 * the preferences and closes; Cancel just closes. While the dialog is active, the audiometry
 * page's validation result enables or disables OK and the sub-navigation. Reset restores the
 * selected page's defaults except on the language and order form pages.
 */
using System;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
	public class PreferencesStatePresenter : FrameStatePresenter
	{
		public ITrigger btnCancel;
		public ITrigger btnOK;
		public ITrigger btnReset;

		private PreferencesAudiometryPagePresenter _preferencesAudiometryPagePresenter;

		public override bool IsModalDialog(IViewContainer viewContainer)
		{
			return true;
		}

		public Type InitialPage { get; set; }

		#region Overrides
		protected override void InitializeSubNavigation()
		{
			if( SubNavigation == null && ShowSubNavigation )
			{
				// Created once and only when the sub-navigation is shown; its change handler keeps
				// Reset's enabled state in step with the selected page.
				SubNavigation = (SubNavigationListPresenter)PresenterProvider.CreateAndInitializePresenter<SubNavigationListPresenter>( this,
																																	 "SubNavigation" );
				SubNavigation.SelectedIndexChanged += SubNavigation_SelectedIndexChanged;
			}
		}

		protected override void OnActivate()
		{
			// Reloads the stored preferences before the base activation, so pages start from saved
			// values rather than edits left from an earlier opening.
			_preferencesEditor.Data.LoadPreferences();
			base.OnActivate();
			// A negative index means no page is selected, so the first page is chosen.
			if( SelectedIndex < 0 )
			{
				SelectedIndex = 0;
			}
			btnReset.Visible = true;

			if( _preferencesAudiometryPagePresenter != null )
			{
				// Subscribed here and removed in OnDeactivate, so the handler is attached only
				// while the dialog is active and never twice.
				_preferencesAudiometryPagePresenter.Validated += PreferencesStatePresenter_Validated;
			}
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			if( _preferencesAudiometryPagePresenter != null )
			{
				_preferencesAudiometryPagePresenter.Validated -= PreferencesStatePresenter_Validated;
			}
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();

			// Set here because OnActivate, BtnOK_Click and disposal all use the editor.
			_preferencesEditor = Session.Preferences.Editor;

			this.AddPage<PreferencesUserInterfacePagePresenter>( Tokens.LBL_PREF_CAT_VIEW );
			// The returned presenter is kept so that its Validated event can be wired up.
			_preferencesAudiometryPagePresenter = this.AddPage<PreferencesAudiometryPagePresenter>( Tokens.LBL_PREF_CAT_FITTING_RATIONALE, true );
			this.AddPage<PreferencesInsituPagePresenter>( Tokens.LBL_PREF_CAT_INSITU_AUDIOMETRY );
			this.AddPage<PreferencesCommunicationPagePresenter>( Tokens.LBL_PREF_CAT_COMMUNICATION );

			if( Session.Preferences.Data.HasAutoFit )
			{
				this.AddPage<PreferencesAutoFitPagePresenter>( Tokens.LBL_PREF_CAT_AUTOFIT );
			}
			this.AddPage<PreferencesLockHIPagePresenter>( Tokens.LBL_PREF_LOCKHI );
			if( Session.Preferences.Data.HasHcpContactDetails )
			{
				this.AddPage<PreferencesOrderFormPagePresenter>( Tokens.LBL_PREF_ORDER_FORM );
			}

			this.AddPage<PreferencesLanguagePagePresenter>( Tokens.LBL_LANGUAGE );
			ActivatePage( InitialPage );

			btnCancel.Click += BtnCancel_Click;
			btnOK.Click += BtnOK_Click;
			btnReset.Click += BtnReset_Click;
		}

		private void PreferencesStatePresenter_Validated( object sender, RemValidatedEventArgs e )
		{
			// Invalid audiometry input disables both OK and switching to other pages until it
			// validates again.
			btnOK.Enabled = e.IsValid;
			var iSubNavigationView = ((BasePresenter)SubNavigation).View as ISubNavigationView;
			if( iSubNavigationView != null )
			{
				iSubNavigationView.Enabled = e.IsValid;
			}
		}

		protected override void DoDisposeManagedResources()
		{
			Session.Preferences.Data.LastTab[StateId] = -1;
			// Changes not applied with OK are dropped, so the next dialog's pages show the stored preferences.
			_preferencesEditor.Data.LoadPreferences();
			base.DoDisposeManagedResources();
		}
		#endregion

		#region public properties
		internal BasePreferencesPagePresenter SelectedPage
		{
			get
			{
				// Returns null when nothing is selected or when the selected page does not derive
				// from BasePreferencesPagePresenter.
				if( SelectedIndex < 0 )
				{
					return null;
				}
				var preferencesPagePresenterBase = PagePresenters[SelectedIndex] as BasePreferencesPagePresenter;
				if( preferencesPagePresenterBase != null )
				{
					return preferencesPagePresenterBase;
				}
				return null;
			}
		}
		#endregion

		#region private methods
		private void SubNavigation_SelectedIndexChanged( object sender, EventArgs e )
		{
			if( SelectedPage != null )
			{
				// Pages are compared by title token; when no page is selected, Reset keeps its
				// current state.
				btnReset.Enabled = SelectedPage.Title != Tokens.LBL_LANGUAGE && SelectedPage.Title != Tokens.LBL_PREF_ORDER_FORM;
			}
		}

		private void BtnReset_Click( object sender, EventArgs e )
		{
			if( SelectedPage != null )
			{
				SelectedPage.ResetToDefault();
			}
		}

		private void BtnCancel_Click( object sender, EventArgs e )
		{
			Close();
		}

		private void BtnOK_Click( object sender, EventArgs e )
		{
			// A single updater scope covers every page's changes, the editor apply, the reload and
			// the close.
			using( Session.GetUpdater() )
			{
				// The typed foreach casts each page to BasePreferencesPagePresenter; null entries
				// are skipped.
				foreach( BasePreferencesPagePresenter basePreferencesPagePresenter in PagePresenters )
				{
					if( basePreferencesPagePresenter != null )
					{
						basePreferencesPagePresenter.ApplyChanges();
					}
				}
				// Runs only after every page has applied its own changes.
				_preferencesEditor.Data.ApplyChanges();
				RuntimePreferences.IsInitialized = false;

				Session.Preferences.Data.LoadPreferences();
				Close();
			}
		}

		private IPreferencesEditor _preferencesEditor;
		#endregion
	}
}
