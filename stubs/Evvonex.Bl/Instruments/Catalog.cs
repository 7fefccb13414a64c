// Stand-in for the business layer's product data (Evvonex.Bl): the instruments, slots, features, acoustic
// options, transfer choices and external devices to choose from, read from the plain data file
// Resources/BL/HISelection.xml that ships with the program.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using Evvonex.Common;

namespace Evvonex.Bl.Instruments
{
   internal static class Catalog
   {
      static XElement _root;

      static XElement Root
      {
         get
         {
            if (_root == null)
            {
               using (var reader = new ResourceService("BL").GetTextReaderResourceByName("HISelection.xml"))
               {
                  _root = reader == null ? new XElement("HISelection") : XElement.Load(reader);
               }
            }
            return _root;
         }
      }

      public static string Attr(XElement e, string name) => (string)e?.Attribute(name) ?? "";
      public static StringCollection List(IEnumerable<string> items) { var c = new StringCollection(); foreach (var i in items) if (i != "" && !c.Contains(i)) c.Add(i); return c; }
      public static StringCollection Split(string items) => List(items.Split(','));

      public static IEnumerable<XElement> Instruments => Root.Elements("Family").Elements("Instrument");
      public static StringCollection Families => List(Root.Elements("Family").Select(f => Attr(f, "id")));
      public static XElement Instrument(string id) => Instruments.FirstOrDefault(i => Attr(i, "id") == id);
      public static string FamilyOf(string hiId) => Attr(Instrument(hiId)?.Parent, "id");

      /// <summary>The instrument Fusion identified: the one of that chip family and HI number, else the first of that chip family.</summary>
      public static string Identify(string chipFamily, int hiNumber) =>
         Attr(Instruments.FirstOrDefault(i => Attr(i, "chip") == chipFamily && Attr(i, "hiNumber") == hiNumber.ToString())
              ?? Instruments.FirstOrDefault(i => Attr(i, "chip") == chipFamily), "id");

      public static IEnumerable<XElement> Named(string element) => Root.Elements(element);
      public static StringCollection Ids(string element, string attribute = "id") => List(Named(element).Select(e => Attr(e, attribute)));
      public static XElement Find(string element, string id) => Named(element).FirstOrDefault(e => Attr(e, "id") == id);
   }
}
