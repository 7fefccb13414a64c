/*
 * Manages REM data types. It imports office REM data and reports whether the data are valid and
 * whether imported data exist. Apply takes an editing resolution.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of RemDataData, as the presenters read it.</summary>
   public interface IRemDataData : IBaseData
   {
      IList<RemDataType> Types { get; }
      bool HaveRemDataSinceTheLastSessionOpening { get; }
      /// <summary>
      /// CanImportOfficeRemData is to be checked before ImportOfficeRemData for the same type.
      /// </summary>
      bool CanImportOfficeRemData(RemDataType type);
      bool ImportOfficeRemData(RemDataType type);
      bool HaveOfficeRemDataBeenImported { get; }
      bool DataAreValid { get; }
      /// <summary>
      /// When MustAskForResolution is true, the caller picks a resolution before it calls Apply.
      /// </summary>
      bool MustAskForResolution { get; }
      bool Apply(RemDataEditingResolution resolution);
   }
}
