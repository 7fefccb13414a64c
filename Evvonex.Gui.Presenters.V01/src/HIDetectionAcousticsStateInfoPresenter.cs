using System;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// Shows the HI detection flow states information with acoustics.
	/// </summary>
	public class HIDetectionAcousticsStateInfoPresenter : HIDetectionStateInfoPresenter
	{
		/// <summary>
		/// Shows or hides the side additionally.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			UpdateHelper.UpdateVisibility(Session.AvailableSides, AcousticsSide, Side);
		}

		/// <summary>
		/// Sets the FlowStateinfo.
		/// </summary>
		protected internal override void OnFlowInformationChanged(EventArgs e)
		{
			base.OnFlowInformationChanged(e);
			if (HasFlowSideInformation)
			{
				// Created once, only for an available HI with a known side. Later flow information
				// changes neither recreate it nor change its side.
				if (FlowSideInformation.IsHIAvailable && AcousticsSide == null && Side != Evvonex.Common.Side.None)
				{
					AcousticsSide = PresenterProvider.CreatePresenter<AcousticSelectionSidePresenter>(this, "AcousticSelection");
					AcousticsSide.Configure(Session);
					AcousticsSide.Side = Side;
					AcousticsSide.Initialize(Context);
					AcousticsSide.Update();
				}
			}
		}

		/// <summary>
		/// Disposes all managed ressources.
		/// </summary>
		protected override void DoDisposeManagedResources()
		{
			// The child presenter is disposed before the base resources.
			DisposeSafely(ref AcousticsSide);
			base.DoDisposeManagedResources();
		}
		private AcousticSelectionSidePresenter AcousticsSide;
	}
}
