// Stand-in for Belmerex.Lego2mm2.Window, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class Window : IEnumerable
    {
        readonly List<Attribute> _attributes = new List<Attribute>();
        public Window(Region region, string name)
        {
            Parent = region;
            L2PWindow = new L2PWindowInfo { Name = name, Region = region.L2PRegion };
            region.Add(this);
        }
        public Region Parent { get; }
        public L2PWindowInfo L2PWindow { get; }
        internal void Add(Attribute attribute) => _attributes.Add(attribute);
        public IEnumerator GetEnumerator() => _attributes.GetEnumerator();

        /// <summary>Writes the window's valid scalar values as &lt;window name&gt;&lt;attribute name&gt;value&lt;/attribute&gt;...</summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("window");
            writer.WriteAttributeString("name", L2PWindow.Name);
            foreach (Attribute a in _attributes)
            {
                if (!a.RawValue.IsValid()) continue;
                writer.WriteStartElement("attribute");
                writer.WriteAttributeString("name", a.L2P.Name);
                writer.WriteString(a.RawValue.Scalar.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>Sets the window's attributes from XML written by WriteXml.</summary>
        public void ReadXml(System.Xml.XPath.XPathNavigator navigator)
        {
            foreach (System.Xml.XPath.XPathNavigator node in navigator.Select("descendant-or-self::attribute"))
            {
                string name = node.GetAttribute("name", "");
                foreach (Attribute a in _attributes) if (a.L2P.Name == name) a.RawValue.Scalar = uint.Parse(node.Value);
            }
        }
    }
}
