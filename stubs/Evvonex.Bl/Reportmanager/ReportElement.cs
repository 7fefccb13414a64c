// Stand-in for an element of a report of the business layer (Evvonex.Bl.Reportmanager).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Evvonex.Bl.Reportmanager
{
   public class ReportElement : IReportElement
   {
      private readonly string _id;
      private readonly EReportElementType _type;
      private readonly string _value;
      private readonly bool _visible;
      private readonly List<ReportElement> _children = new List<ReportElement>();

      public ReportElement(string id, EReportElementType type, string value, bool visible)
      {
         _id = id;
         _type = type;
         _value = value;
         _visible = visible;
      }

      internal void Add(ReportElement child) => _children.Add(child);

      public bool IsObjectValid() => true;
      public string GetId() => _id;
      public new EReportElementType GetType() => _type;
      public string GetValue() => _value;
      public bool IsVisible() => _visible;

      public StringCollection GetChildIdList()
      {
         var ids = new StringCollection();
         ids.AddRange(_children.Select(c => c._id).ToArray());
         return ids;
      }

      public IReportElement GetChild(string id) => _children.FirstOrDefault(c => c._id == id);

      public void Dispose()
      {
      }
   }
}
