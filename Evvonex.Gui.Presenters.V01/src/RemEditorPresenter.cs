/*
 * Hosts the REM editor for one RemDataType, with one RemEditorSidePresenter per ear and a button
 * that imports office REM data. DoInitialize creates each child, passes it the type and its side,
 * and initializes it. It then labels the import button for FIT or UG and subscribes to RemData
 * changes. DoUpdate enables the button only while the backend reports that import is possible for
 * this type, and it runs on every activation and every RemData change. Configure must run before
 * DoInitialize, because the children and the button token both read _remDataType.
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
	public class RemEditorPresenter : BasePresenter
	{
		public ITrigger btnImportFromNoah;

		private RemDataType _remDataType;

		public IDictionary<Evvonex.Common.Side, RemEditorSidePresenter> editors = new Dictionary<Evvonex.Common.Side, RemEditorSidePresenter>();

		public RemEditorPresenter()
		{
		}

		internal void Configure(RemDataType remDataType)
		{
			_remDataType = remDataType;
		}

		protected override void DoInitialize()
		{
			using (Log.GetIndenter("RemPagePresenter.DoInitialize()"))
			{
				// create child presenters for left + right ear
				foreach(Evvonex.Common.Side loSide in Evvonex.Common.Sides.Both)
				{
					// Each child binds to a view part named after its side, and any side other
					// than Left maps to "editorRight".
					editors[loSide] = PresenterProvider.CreatePresenter<RemEditorSidePresenter>(this, (loSide == Evvonex.Common.Side.Left)? "editorLeft":"editorRight" );

					//pass arguments
					editors[loSide].Configure( _remDataType, loSide );
					editors[loSide].Initialize();

				}

				base.DoInitialize();

                // For a type other than FIT or UG the button keeps whatever token it already had.
                switch (_remDataType)
				{
					case RemDataType.FIT:
						btnImportFromNoah.Token = Tokens.BTN_REM_IMPORT_RECD;
						break;
                    case RemDataType.UG:
						btnImportFromNoah.Token = Tokens.BTN_REM_IMPORT_REUG;
						break;
				}

				// Unsubscribed only at dispose, so import availability keeps being recomputed after
				// deactivation.
				Session.Client.RemData.NodeChanged += RemData_NodeChanged;
			}
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			btnImportFromNoah.Click += BtnImportFromNoah_Click;
			DoUpdate();
		}

		protected override void OnDeactivate()
		{
			btnImportFromNoah.Click -= BtnImportFromNoah_Click;
			base.OnDeactivate();
		}

		protected override void DoDisposeManagedResources()
		{
			Session.Client.RemData.NodeChanged -= RemData_NodeChanged;
			foreach (Evvonex.Common.Side loSide in Evvonex.Common.Sides.Both)
			{
				// Depends on DoInitialize having filled an entry for both sides, since the
				// dictionary indexer is used directly.
				editors[loSide].Dispose();
			}
			base.DoDisposeManagedResources();
		}

		protected void DoUpdate()
		{
			using (Log.GetIndenter(Log.TraceLevel.Debug, "RemEditorPresenter.DoUpdate()"))
			{
				var dataOf = Session.Client.RemData.Data;
				
				// The click handler only requests the import, so a disabled button is what blocks
				// imports that the backend would refuse.
				btnImportFromNoah.Enabled = dataOf.CanImportOfficeRemData(_remDataType);

			}
		}

		private void RemData_NodeChanged(object sender, EventArgs e)
		{
			DoUpdate();
		}

		private void BtnImportFromNoah_Click(object sender, EventArgs e)
		{
			Session.Client.RemData.Data.ImportOfficeRemData(_remDataType);
		}
	}
}
