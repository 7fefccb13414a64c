// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): personal data,
// audiograms per source and side with their curves and cursor, REM data and the lifestyle profile.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   public interface IRemDataEditor : IDisposable
   {
      int GetAvailableRemDataCount(); RemDataType GetAvailableRemData(int index); bool CanImportOfficeRemData(RemDataType type); bool ImportOfficeRemData(RemDataType type);
      bool HaveOfficeRemDataBeenImported(); bool HaveOfficeRemDataSinceLastSession(); bool AreRemDataValid();
      int GetEditableFrequencyCount(); double GetEditableFrequency(int index); double GetMinimumLevel(); double GetMaximumLevel(); double GetLevelRangeMin(); double GetLevelRangeMax();
      int GetAvailableMeasurementConditionCount(RemDataType type); ERemCondition GetAvailableMeasurementCondition(RemDataType type, int index);
      ERemCondition GetMeasurementCondition(RemDataType type, Side side); bool SetMeasurementCondition(RemDataType type, Side side, ERemCondition condition);
      ERemCondition GetPredictedMeasurementCondition(RemDataType type, Side side); DateTime GetClientSpecificRemDataModificationDate(RemDataType type, Side side);
      RemDataSource GetRemDataSource(RemDataType type, Side side); bool SetRemDataSource(RemDataType type, Side side, RemDataSource source);
      ICurve GetRemData(RemDataType type, Side side, ERemDataSource source); ICurve GetRemData(RemDataType type, Side side, RemDataSource source);
      bool SetClientSpecificRemDataLevel(RemDataType type, Side side, double frequency, double level); bool DeleteClientSpecificRemDataLevel(RemDataType type, Side side, double frequency);
      ERemDataEditingConsequence GetConsequence(); bool ApplyResolution(ERemDataEditingResolution resolution); bool ApplyResolution(RemDataEditingResolution resolution);
      event EventHandler RemDataChanged; event EventHandler RemDataSourceChanged; event EventHandler RemConditionChanged; event EventHandler RemDataValidityChanged; event EventHandler CanImportOfficeRemDataChanged;
   }
}
