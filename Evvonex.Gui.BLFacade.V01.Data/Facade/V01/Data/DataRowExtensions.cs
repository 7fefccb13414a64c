using System.Data;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Checks on the rows of the client list.</summary>
   public static class DataRowExtensions
   {
      /// <summary>Whether the row is there and still part of its table (not deleted or detached).</summary>
      public static bool IsValid(this DataRow row) => row != null && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached;
   }
}
