/*
 * Specializes the dynamic data-logging page for the VCAdjust category. Two more buttons toggle
 * between the VCAdjust and VCAdjustByInput categories along with their slot bands.
 */
using System;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
  public class DataLoggingVCAdjustPagePresenter : DataLoggingDynamicPagePresenter
  {
    public ITrigger btnMoreLeft;
    public ITrigger btnMoreRight;
    
    public DataLoggingVCAdjustPagePresenter()
    {
      // These are the default settings until a more button switches them.
      base.Configure(null, LoggingCategory.VCAdjust, loggingPeriodData => loggingPeriodData.VCAdjustSlotsBand);
    }

    protected override void DoInitialize()
    {
      base.DoInitialize();
      btnMoreLeft.Click += this.btnMore_Click;
      btnMoreRight.Click += this.btnMore_Click;
    }

    protected override void OnActivate()
    {
      base.OnActivate();
      // Each activation resets to the plain view. The setter runs Update even when the value is
      // unchanged, so the buttons and configuration are re-evaluated every time.
      this.ShowMore = false;
    }

    private void btnMore_Click(object sender, EventArgs e)
    {
      this.ShowMore = !this.ShowMore;
    }

    private bool _showMore;
    private bool ShowMore
    {
      get
      {
        return _showMore;
      }
      set
      {
        _showMore = value;
        Update();
      }
    }

    private void Update()
    {
      var view = (IDataLoggingVCAdjustPageView)this.View;
      bool bySide = HasLoggingPeriodSidesData(WearingPeriod, Session.AvailableSides);
      // The more buttons show only when the logging data enables them and at least one available
      // side has data for the current period.
      view.MoreButtonsVisible = Session.Fitting.Logging.Data.DisplayInputDependentVCButtonVisible && bySide;
      // While the by-input view is shown, the tooltip uses the environments token; otherwise it
      // uses the input-level token.
      view.MoreButtonsTooltip = this._showMore ? Tokens.TT_DL_VC_SHOW_ENVIRONMENTS : Tokens.TT_DL_VC_SHOW_INPUTLEVEL;

      // Calling Configure swaps the category and band delegate together. Once side presenters
      // exist, this also rebuilds the selector.
      this.Configure(null, this._showMore ? LoggingCategory.VCAdjustByInput : LoggingCategory.VCAdjust, this._showMore ? (GetLoggingDataSlotsBandDelegate)(loggingPeriodData => loggingPeriodData.VCAdjustByInputSlotsBand) : loggingPeriodData => loggingPeriodData.VCAdjustSlotsBand);
    }
  }
}
