using Evvonex.Vcl.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// Flow-control page that hides the apply button's text, focuses cancel once idle, and creates
	/// no flow-state info presenter.
	/// </summary>
	public class Testbox1PagePresenter : FlowControlPagePresenter
	{
		#region Methods

		protected override void DoInitialize()
		{
			base.DoInitialize();

			this.btnApply.Token = null;

		  // Deferred until the UI is idle so the focus request comes after initialization.
		  Context.RunWhenIdle(() => this.btnCancel.Focus());
		}

		protected override FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
		{
			return null;
		}

		#endregion // Methods
	}
}
