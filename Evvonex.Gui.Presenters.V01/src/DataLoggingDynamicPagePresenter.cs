/*
 * Drives a data-logging page whose program-slot selector is built as dynamic controls and whose
 * per-side presenters show the data for the chosen slot. Configure supplies the side-presenter
 * factory, the logging category and the delegate that picks the slot band from the period data.
 * Activation, and Configure once side presenters exist, rebuild the selector. A selection change
 * pushes the new index to every available side and reloads that side's data. The selected index
 * lives in a static field, so every instance of this class and its subclasses reads and writes the
 * same value.
 */
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  /// The ConcreteParentPresenter for the DataLogging
  /// </summary>
  public class DataLoggingDynamicPagePresenter : BaseDataLoggingPagePresenter
  {
    private CreateSidePresenterDelegate _createSidePresenter;
    private GetLoggingDataSlotsBandDelegate _getLoggingDataSlotsBand;
    private LoggingCategory _category;

    public delegate Evvonex.Gui.Common.ISingleGroupBand GetLoggingDataSlotsBandDelegate(ILoggingPeriodData loggingPeriodData);
    public delegate DataLoggingSidePresenter CreateSidePresenterDelegate(DataLoggingDynamicPagePresenter parentPresenter, string mappingViewName);

    /// <summary>
    /// Can be called before the side presenters exist, in which case only the three settings are
    /// stored. Once they exist, each side gets the new category and the selector is rebuilt through
    /// the new band delegate.
    /// </summary>
    public void Configure(CreateSidePresenterDelegate createSidePresenter, LoggingCategory category, GetLoggingDataSlotsBandDelegate getLoggingDataSlotsBand)
    {
      _createSidePresenter = createSidePresenter;
      _category = category;
      _getLoggingDataSlotsBand = getLoggingDataSlotsBand;
      if (SidePresenters != null)
      {
        foreach (KeyValuePair<Side, DataLoggingSidePresenter> pair in this.SidePresenters)
        {
          pair.Value.Category = _category;
        }
        UpdateDynamicControls();
      }
    }
    public override LoggingCategory Category
    {
      get
      {
        return _category;
      }
    }
    protected override void DoInitialize()
    {
      base.DoInitialize();
      foreach (var side in this.Session.AvailableSides)
      {
        SidePresenters[side].SelectedSlotIndex = 0;
      }
    }

    protected override void OnActivate()
    {
      base.OnActivate();
      UpdateSides();
      UpdateDynamicControls();
    }
 
    /// <summary>
    /// Starts at -1, meaning no slot is chosen. While it stays -1, no selector item is preselected
    /// and IsSlotDataAvailable returns false.
    /// </summary>
    private static int _selectedSlotIndex = -1;

    protected override DataLoggingSidePresenter CreateDataLoggingSidePresenter(string mappingViewName)
    {
      if (_createSidePresenter != null)
      {
        return _createSidePresenter(this, mappingViewName);
      }
      return PresenterProvider.CreatePresenter<DataLoggingSidePresenter>(this, mappingViewName);
    }

    protected virtual Evvonex.Gui.Common.ISingleGroupBand GetLoggingDataSlotsBand(ILoggingPeriodData loggingPeriodData)
    {
      // Requires Configure to have set the delegate before this is first used.
      return _getLoggingDataSlotsBand(loggingPeriodData);
    }

    protected override Common.Dynamic.Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, object bandSetKey)
    {
      // Only single-group bands get a single-column control; any other band yields null.
      if (blBand is Evvonex.Gui.Common.ISingleGroupBand)
      {
        Common.Dynamic.SingleColumnBand band = new Evvonex.Gui.Common.Dynamic.SingleColumnBand(blBand as Evvonex.Gui.Common.ISingleGroupBand, group);
        return band;
      }
      return null;
    }

    protected override void OnDynamicControlChanged(IControl control, Common.Dynamic.Band band, Common.Dynamic.Group group)
    {
      // Assumes every dynamic control on this page is an ISelectOne; the cast throws otherwise.
      // The new index is stored and applied to the sides only when the category's numeric value is
      // above zero.
      var slotSelector = (ISelectOne)control;
      if ((int)Category > 0)
      {
        _selectedSlotIndex = slotSelector.SelectedIndex;
        UpdateSides();
      }
    }

    protected bool HasLoggingPeriodSidesData(Evvonex.Gui.BLFacade.WearingPeriod wearingPeriod, Sides sides)
    {
      if (sides.HasBoth)
      {
        // The non-short-circuit | evaluates HasData for both ears and is true if either has data.
        return this.Session.Fitting.Logging[wearingPeriod][Sides.Left].HasData |
          this.Session.Fitting.Logging[wearingPeriod][Sides.Right].HasData;
      }
      return this.Session.Fitting.Logging[wearingPeriod][sides].HasData;
    }

    protected bool IsSlotDataAvailable(Evvonex.Gui.BLFacade.WearingPeriod wearingPeriod, Sides sides)
    {
      // The && stops -1 from being used as an index, so that case returns false without touching
      // the slot list.
      return _selectedSlotIndex > -1 && this.Session.Fitting.Logging[wearingPeriod][sides].Data.SlotDatas[_selectedSlotIndex].IsAvailable;
    }

    private void UpdateSides()
    {
      foreach (var side in this.Session.AvailableSides)
      {
        SidePresenters[side].SelectedSlotIndex = _selectedSlotIndex;
        SidePresenters[side].UpdateData();
      }
    }

    private void UpdateDynamicControls()
    {
      var singleGroupBand = GetLoggingDataSlotsBand(this.Session.Fitting.Logging[WearingPeriod].Data);
      if (singleGroupBand != null)
      {
        if (_selectedSlotIndex >= 0)
        {
          // Marks the stored slot so the rebuilt selector shows it. For example, index 2 selects
          // the third item of the group.
          singleGroupBand.Group.Items[_selectedSlotIndex].IsSelected = true;
        }
        var bands = new List<IBand>() { singleGroupBand };
        base.CreateDynamicControls("ProgramBands", bands, this.Session[Session.PreferredSide].Instrument.Data.MarketingFamily.Id, "LoggingPageSlots");
      }
    }
  }
}
