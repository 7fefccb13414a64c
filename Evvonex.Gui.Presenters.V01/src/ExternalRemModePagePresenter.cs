/*
 * Shows the active program slot's ExternalRemMode settings as dynamic controls under the
 * ExternalRemModeBands band set.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
  public class ExternalRemModePagePresenter : BaseDynamicPagePresenter
  {
    protected override void RefreshDynamicControls()
    {
      // The DoUpdate hook and the refresh both run inside one layout lock.
      using (new BasePresenter.LayoutLock(this))
      {
        DoUpdate();
        base.RefreshDynamicControls();
      }
    }

    protected override void CreateDynamicControls()
    {
      using (new BasePresenter.LayoutLock(this))
      {
        DoUpdate();
        base.CreateDynamicControls(BandSetKey, GetBusinessLogicBandList(), Session[Session.PreferredSide].Instrument.Data.MarketingFamily.Id, "ExternalRemMode");
      }
    }

    protected override IDynamicData DynamicData
    {
      get
      {
        // Read on each access, so it follows whichever slot is active at that time.
        return Session.Fitting.Slots.Active.ExternalRemMode;
      }
    }

    protected override string BandSetKey
    {
      get
      {
        return "ExternalRemModeBands";
      }
    }

    /// <summary>
    /// Empty hook for subclasses, run before controls are refreshed or created.
    /// </summary>
    protected virtual void DoUpdate()
    {
    }
  }
}
