namespace Evvonex.Gui.BLFacade
{
   /// <summary>A report, or a nested report section.</summary>
   public class BfReport : BfReportPart
   {
   }
}
