/*
 * Shows whether an external device is paired and lets the user start or remove a pairing, using
 * the pairing object taken from the session at initialization. Activation subscribes the two
 * trigger handlers, builds the title from the pairable sides and calls DoUpdate. DoUpdate sets
 * label and trigger visibility from the pairing state. Both handlers change the pairing and then
 * call DoUpdate again.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// ExternalDevicesPresenter.
	/// </summary>
	public class ExternalDevicesPresenter : BasePresenter
	{
		// Members (view)
		public ITrigger trigStartPairing;
		public ILabel lblPairingState;
		public ILabel lblTitle;
		public ILabel lblCode;

		public ITrigger trigRemovePairing;

		public IPicture pbxExternalDevice;

		private IPairing _pairing;

		/// <summary>
		/// Initializes the _pairing member
		/// </summary>
		protected override void DoInitialize()
		{
			// Assigned before base initialization so that later calls to _pairing find it set.
			_pairing = Session.Fitting.Controls.Pairing;
			base.DoInitialize();
		}

		/// <summary>
		/// Called when the view has been activated.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();

			// These handlers are removed again in OnDeactivate, so repeated activation does not
			// stack subscriptions.
			trigStartPairing.Click += trigStartPairing_Click;
			trigRemovePairing.Click += trigRemovePairing_Click;

			List<Token> pairableSides = _pairing.Data.GetPairableDeviceList(Session.AvailableSides);
			List<Token> sidesList = new List<Token>();

			foreach (Token side in pairableSides)
			{
				sidesList.Add(side);
				// Each side is followed by a separator, so two sides A and B give A, slash, B,
				// slash.
				sidesList.Add(Tokens.SEPARATOR_SLASH);
			}

			if (sidesList.Count > 0)
			{
				// Drops the trailing separator, leaving A, slash, B; an empty list is left
				// unchanged.
				sidesList.RemoveAt(sidesList.Count - 1);
			}

			// If only one side has pairable devices, a note saying only that side is added to the
			// title.
			if (Session.AvailableSides.Contains(Sides.Both))
			{
				if (_pairing.Data.GetPairableDeviceList(Sides.Left).Count == 0)
				{
					sidesList.Add(Tokens.LBL_RIGHT_ONLY);
				}
				if (_pairing.Data.GetPairableDeviceList(Sides.Right).Count == 0)
				{
					sidesList.Add(Tokens.LBL_LEFT_ONLY);
				}
			}

			lblTitle.Token = Token.Merge(sidesList.ToArray());

			DoUpdate();
		}

		/// <summary>
		/// Called when the view has been deactivated.
		/// </summary>
		protected override void OnDeactivate()
		{
			trigStartPairing.Click -= trigStartPairing_Click;
			trigRemovePairing.Click -= trigRemovePairing_Click;
			base.OnDeactivate();
		}

		/// <summary>
		/// Updates the necessary fields..
		/// </summary>
		protected void DoUpdate()
		{
			try
			{
				var paired = _pairing.Data.IsPaired;

				trigStartPairing.Visible = !paired;
				pbxExternalDevice.Visible = paired;
				trigRemovePairing.Visible = paired;
				trigRemovePairing.Enabled = _pairing.Data.CanPair;
				lblCode.Visible = paired;

				if (paired)
				{
					Log.DebugFlow("Paired Devide Type: " + _pairing.Data.Code);
					lblCode.Token = Token.MergeWithColon(Tokens.LBL_CONTROLS_SERIAL_NO, _pairing.Data.Code);
					lblPairingState.Token = _pairing.Data.Type;
					if (_pairing.Data.Type != null)
					{
						pbxExternalDevice.ImageName = Context.SapphireResourceService.GetExternalDeviceImageRelativeFileName(_pairing.Data.Type.Value.Id);
					}
				}
				else
				{
					// The start trigger's enabled state is only refreshed while unpaired, when it
					// is visible.
					trigStartPairing.Enabled = _pairing.Data.CanPair;
					lblPairingState.Token = Tokens.LBL_CONTROLS_PAIRING_INSTR_01;
				}
			}
			catch (Exception e)
			{
				// Errors are logged and not rethrown, so the click handlers and activation
				// continue.
				Log.Error(e, "Pairing failed");
			}
		}

		/// <summary>
		/// Disposes the managed ressources.
		/// </summary>
		protected override void DoDisposeManagedResources()
		{
			_pairing = null;
			base.DoDisposeManagedResources();
		}

		// Private Methodes...
		private void trigRemovePairing_Click(object sender, EventArgs e)
		{
			_pairing.Data.RemovePairing();
			DoUpdate();
		}

		private void trigStartPairing_Click(object sender, EventArgs e)
		{
			CreatePairingDialog(Session.ConnectedSides);
		}

		// creates the pairing dialog with the sides connected and on success sets the class to internal pairing state.
		private void CreatePairingDialog(Sides sides)
		{
			try
			{
				// The using block disposes the dialog presenter after Show returns.
				using (var pairingStatePresenter = PresenterProvider.CreatePresenter<PairingStatePresenter>("PairingStatePresenter", this))
				{
					pairingStatePresenter.Sides = sides;
					pairingStatePresenter.Initialize();
					pairingStatePresenter.Show();
					// Refreshes the view so it reflects any pairing made in the dialog.
					DoUpdate();
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Failed to create the pairing dialog.");
				// Rethrown after logging, so the click handler sees the failure.
				throw;
			}
		}
	}
}
