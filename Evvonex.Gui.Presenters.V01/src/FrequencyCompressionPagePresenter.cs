/*
 * Supplies a features page whose dynamic data is the active slot's frequency compression, under
 * the page name "ProgramFeatures".
 */
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
  public class FrequencyCompressionPagePresenter : FeaturesPagePresenter
  {
    #region Protected Properties

    protected override IDynamicData DynamicData
    {
      get
      {
        return this.Session.Fitting.Slots.Active.FrequencyCompression;
      }
    }

    protected override string DynamicPageName
    {
      get { return "ProgramFeatures"; }
    }

    #endregion // Protected Properties

    #region Protected Methods

    protected override void DoUpdate()
    {
      // Each update hides the inherited no-features label instead of keeping the base behaviour
      // for it.
      base.lblNoFeaturesAvailable.Visible = false;
    }

    #endregion // Protected Methods
  }
}
