/*
 * Builds feature pages from dynamic controls. The abstract base handles the layout lock, the
 * FeaturesBands band set and the no-features label. Two subclasses pick the data source and page
 * name: instrument-wide features or the active slot's features. Instrument features also build
 * their undo token from the action token and sides.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using IHearingInstrument = Evvonex.Gui.BLFacade.V01.IHearingInstrument;

namespace Evvonex.Gui.Presenters.V01
{
  public abstract class FeaturesPagePresenter : BaseDynamicPagePresenter
  {
    public ILabel lblNoFeaturesAvailable;
    /// <summary>
    /// Page name passed to dynamic control creation; each subclass returns its own.
    /// </summary>
    protected abstract string DynamicPageName { get; }

    protected override void RefreshDynamicControls()
    {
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
        base.CreateDynamicControls(BandSetKey, GetBusinessLogicBandList(), Session[Session.PreferredSide].Instrument.Data.MarketingFamily.Id, DynamicPageName);
      }
    }

    protected override string BandSetKey
    {
      get
      {
        return "FeaturesBands";
      }
    }

    protected virtual void DoUpdate()
    {
      // The label shows only when the data has no ids, meaning there are no features to display.
      // Overrides that skip this base call leave the label unchanged.
      lblNoFeaturesAvailable.Visible = DynamicData.IdList.Count == 0;
    }
  }

  public class InstrumentFeaturesPagePresenter : FeaturesPagePresenter
  {
    protected override IDynamicData DynamicData
    {
      get
      {
        return Session.Fitting.Features;
      }
    }

    protected override string DynamicPageName
    {
      get
      {
        return "InstrumentFeatures";
      }
    }

    protected override Token GetUndoToken(IControl control, Common.Dynamic.Band band, Common.Dynamic.Group group, Token actionToken, Sides undoSides)
    {
      // Builds the token from the action token and undo sides alone, ignoring the control, band
      // and group.
      return UpdateHelper.GetUndoActionToken(actionToken, undoSides);
    }
  }

  public class ProgramFeaturesPagePresenter : FeaturesPagePresenter
  {
    protected override IDynamicData DynamicData
    {
      get
      {
        return Session.Fitting.Slots.Active.Features;
      }
    }

    protected override string DynamicPageName
    {
      get
      {
        return "ProgramFeatures";
      }
    }
  }
}
