/*
 * Gives read access to REM values keyed by frequency, through an indexer, a dictionary or
 * enumeration.
 */
using System.Collections.Generic;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>REM values by frequency, read only.</summary>
   public interface IRemDataValuesConst
   {
      /// <summary>
      /// The result is nullable, so callers must handle a frequency that has no value.
      /// </summary>
      double? this[double frequency] { get; }
      Dictionary<double, double> Values { get; }
      IEnumerator<KeyValuePair<double, double>> GetEnumerator();
   }
}
