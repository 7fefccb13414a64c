namespace Evvonex.Gui.BLFacade
{
   /// <summary>A leaf of a report.</summary>
   public class BfReportElement : BfReportPart
   {
   }
}
