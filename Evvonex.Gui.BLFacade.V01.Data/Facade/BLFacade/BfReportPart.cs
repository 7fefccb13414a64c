using System.Collections.Generic;
using Evvonex.Bl.Reportmanager;

namespace Evvonex.Gui.BLFacade
{
   /// <summary>A node of a report: its id, type, value, visibility and its children by id.</summary>
   public abstract class BfReportPart
   {
      public string Id { get; set; }
      public bool IsValid { get; set; }
      public bool IsVisible { get; set; }
      public EReportElementType Type { get; set; }
      public string Value { get; set; }
      public IDictionary<string, BfReportPart> Children { get; } = new Dictionary<string, BfReportPart>();

      public void Add(string id, BfReportPart child)
      {
         Children[id] = child;
      }
   }
}
