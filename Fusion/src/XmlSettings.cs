/*
 * Translates a chip layout (regions holding windows, windows holding attributes with raw values)
 * into an XML tree of region, window, register, row and element nodes, and reads such a tree back.
 * Get methods walk the layout, append nodes under one root, drop windows and regions that gained
 * nothing, and count emitted values in a shared counter. Set methods locate nodes with XPath
 * strings built from the setting header, the namespace prefix and lowercased names, then parse the
 * node text into raw values. SetNameSpace supplies the prefix, URI and namespace manager used by
 * every node creation and search. Loading normalizes name attributes so they match the lowercase
 * names the writer produces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Belmerex.Lego2mm2;

namespace Fusion
{
  public class XmlSettings
  {
    #region Constants
    /// <summary>
    /// Node names of the settings tree; regions, windows and registers carry a name attribute,
    /// while rows and elements carry a 1-based no attribute.
    /// </summary>
    public const string REGION = "region";
    public const string WINDOW = "window";
    public const string REGISTER = "register";
    public const string ROW = "row";
    public const string ELEMENT = "element";
    public const string NO = "no";
    public const string NAME = "name";
    #endregion
    #region Control Vector
    /// <summary>
    /// Register names of the four control vectors, stored under a region and a window that are both
    /// named control.
    /// </summary>
    public const string FIXED_CONTROL = "fixed_vector";
    public const string MODE_CONTROL = "mode_matrix";
    public const string PROG_CONTROL = "prog_matrix";
    public const string PROG_MODE_CONTROL = "prog_mode_matrix";
    public const string CONTROL_REGION = "control";        // region = eeprom, window = control
    public const string CONTROL_WINDOW = "control";

    /// <summary>
    /// Fixes the order of the control registers in the output; GetControlSettings and
    /// SetControlSettings both iterate it and switch on these exact strings.
    /// </summary>
    private static string[] _controlsList = new string[] { FIXED_CONTROL,
                                                           MODE_CONTROL,
                                                           PROG_CONTROL,
                                                           PROG_MODE_CONTROL };
    #endregion

    #region Members
    protected XmlDocument m_xmlDocument;
    /// <summary>
    /// Root element built by RootElement; GetSettings empties it and reuses it.
    /// </summary>
    protected XmlElement m_rootElement;
    /// <summary>
    /// Running count of values emitted by the Get methods or applied by the Set methods; loading
    /// and SetRegionSettings reset it to zero, GetSettings does not.
    /// </summary>
    protected int m_counter;
    /// <summary>
    /// When true, values are written through CalculateInterpreted and read back with Double.Parse
    /// plus CalculateRaw; when false, raw values are written and read with UInt32.Parse.
    /// </summary>
    protected bool m_interpreted;
    /// <summary>
    /// Local name of the root element and the first step of every XPath search.
    /// </summary>
    protected string m_settingHeader;
    /// <summary>
    /// Value of the root element's name attribute.
    /// </summary>
    protected string _settingName;
    protected string _prefix;
    /// <summary>
    /// Prefix plus a colon, put in front of each element step of an XPath search so the step
    /// resolves through the namespace manager.
    /// </summary>
    protected string _searchPrefix;
    /// <summary>
    /// Same text as _searchPrefix; it is used only for the row and element steps.
    /// </summary>
    protected string _searchRowPrefix;
    protected string _URI;
    protected XmlNamespaceManager _xmlnsManager;
    /// <summary>
    /// When not null, receives each attribute visited on the Get and Set paths that passes their
    /// access or validity test.
    /// </summary>
    protected AttributeList _attributeList;
    /// <summary>
    /// When true, read-only attributes are not added to the list on the Set path, and they are not
    /// overwritten unless their memory type is LazyCache.
    /// </summary>
    private bool _readOnlyEnabled;
    /// <summary>
    /// When true, an unparsable XML value is logged as a warning instead of raising
    /// MiscChipException, and processing goes on with that cell's raw value unchanged.
    /// </summary>
    private bool _ignoreInvalidXmlSettingsError;
    /// <summary>
    /// Same choice for values whose CalculateInterpreted check throws after they were stored.
    /// </summary>
    private bool _ignoreOutOfRangeXmlSettingsError;
    #endregion
    #region Properties
    public AttributeList AttributeList
    {
      get { return _attributeList; }
      set { _attributeList = value; }
    }

    public XmlDocument SettingsXmlDocument
    {
      get { return m_xmlDocument; }
    }

    public bool ReadOnlyEnabled
    {
      get { return _readOnlyEnabled; }
      set { _readOnlyEnabled = value; }
    }

    public bool IgnoreInvalidXmlSettingsError
    {
      get { return _ignoreInvalidXmlSettingsError; }
      set { _ignoreInvalidXmlSettingsError = value; }
    }

    public bool IgnoreOutOfRangeXmlSettingsError
    {
      get { return _ignoreOutOfRangeXmlSettingsError; }
      set { _ignoreOutOfRangeXmlSettingsError = value; }
    }

    /// <summary>
    /// When true, GetSettings adds core target, current date, version and core date attributes to
    /// the root.
    /// </summary>
    private bool _addHeaderInfo;
    public bool AddHeaderInfo
    {
      get { return _addHeaderInfo; }
      set { _addHeaderInfo = value; }
    }

    /// <summary>
    /// When true, control vectors are written by GetSettings (only for an all-regions request) and
    /// read by SetSettings, and only for LogicalEepromLayout instances.
    /// </summary>
    private bool _withControlVector;
    public bool WithContolVector
    {
      get { return _withControlVector; }
      set { _withControlVector = value; }
    }
    #endregion

    #region Construction
    /// <summary>
    /// Read-only protection starts enabled and every optional behaviour starts disabled; prefix,
    /// URI, namespace manager and root stay null until SetNameSpace and RootElement run.
    /// </summary>
    public XmlSettings(string SettingHeader, string SettingName)
    {
      // Create xml document
      m_xmlDocument = new XmlDocument();
      // Do not resolve external entities
      m_xmlDocument.XmlResolver = null;
      // Initialize data
      m_counter = 0;
      m_interpreted = false;
      m_settingHeader = SettingHeader;
      _settingName = SettingName;
      _readOnlyEnabled = true;
      _ignoreInvalidXmlSettingsError = false;
      _ignoreOutOfRangeXmlSettingsError = false;
      _addHeaderInfo = false;
      _withControlVector = false;
    }
    #endregion
    #region Methods

    /// <summary>
    /// Takes XML text rather than a file name; LoadXml replaces the whole document, then names are
    /// normalized and the counter is cleared.
    /// </summary>
    public void SettingsFromXmlString(string xmlStringName)
    {
      m_xmlDocument.LoadXml(xmlStringName);
      AdpatSettings();
      m_counter = 0;
    }

    /// <summary>
    /// Same as the string loader, but reads the document from a file path.
    /// </summary>
    public void SettingsFromXmlFile(string fileName)
    {
      m_xmlDocument.Load(fileName);
      AdpatSettings();
      m_counter = 0;
    }

    /// <summary>
    /// Serializes the current document into a string, optionally indented; a declaration appears
    /// only if the document contains one.
    /// </summary>
    public string SettingsToXmlString(bool indented)
    {
      StringWriter sw = new StringWriter();
      XmlTextWriter xw = new XmlTextWriter(sw);

      if (indented)
      {
        xw.Formatting = Formatting.Indented;
      }

      m_xmlDocument.WriteTo(xw);
      return sw.ToString();
    }

    public void SettingsToXmlFile(string fileName, bool indented)
    {
      // A null encoding makes the writer produce UTF-8 and leave the encoding attribute out of the
      // declaration; an existing file is overwritten.
      XmlTextWriter xw = new XmlTextWriter(fileName, null);

      // with indentation...
      if (indented)
      {
        xw.Formatting = Formatting.Indented;
      }

      m_xmlDocument.WriteTo(xw);
      // Flush the stream and write it to the text file
      xw.Flush();
      // Close the stream and release the resources
      xw.Close();
    }



    /// <summary>
    /// Rewrites the name attribute of every element so that later XPath predicates can match loaded
    /// files, since those predicates compare exact strings against the lowercase names this class
    /// writes.
    /// </summary>
    protected void AdpatSettings()
    {
      // Find all elements containing a "name" attribute, and convert to lower case
      XmlNodeList allNodes = m_xmlDocument.GetElementsByTagName("*");
      XmlAttribute nameAttribute;

      foreach (XmlNode node in allNodes)
      {
        string name = node.Name;
        nameAttribute = node.Attributes[NAME];

        if (nameAttribute != null)
        {
          // Modified to compatibility issue
          // Remove all '.' from name (e.g. SNHL1.Ylow
          // to SNHL1Ylow

          string nValue = nameAttribute.Value;
          // Example: a value of "Ab.Cd" becomes "AbCd" here and "abcd" after the next step.
          nValue = nValue.Replace(".", "");

          nValue = nValue.ToLowerInvariant();
          nameAttribute.Value = nValue;
        }
      }
    }

    /// <summary>
    /// Creates the root element only once, using the prefix, header and URI current at that moment.
    /// XmlDocument allows a single document element, so appending throws InvalidOperationException
    /// when a loaded document already has a root and this field is still null.
    /// </summary>
    public void RootElement()
    {
      if (m_rootElement == null)
        {
        // //Create root element node and set name attribute
        m_rootElement = m_xmlDocument.CreateElement(_prefix, m_settingHeader, _URI);
        m_rootElement.SetAttribute(NAME, _settingName);
 
        // Append root to document
        m_xmlDocument.AppendChild(m_rootElement);
        }
    }
   #endregion

    #region XML <-> Attribute actions

    /// <summary>
    /// Node creation uses _prefix and _URI, and each XPath step names the prefix registered in this
    /// new manager, so later calls pick up these values; calling again replaces the manager,
    /// leaving one prefix mapping active.
    /// </summary>
    public void SetNameSpace(string prefix, string URI)
    {
      _prefix = prefix;
      _searchPrefix = prefix + ":";
      _searchRowPrefix = _searchPrefix;

      _xmlnsManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
      
      _xmlnsManager.AddNamespace(prefix, URI);

      m_xmlDocument.Prefix = _prefix;
      _URI = URI;
    }


    /// <summary>
    /// Writes one region and its windows under the root and returns the shared counter, which
    /// accumulates across calls rather than counting this region alone. filterRegion is walked in
    /// parallel with region, and with validOnly set its attributes' validity decides what is
    /// written.
    /// </summary>
    public int GetRegionSettings(Region region, Region filterRegion, bool validOnly)
    {
      //Create root element node and set name attribute		
      RootElement();
      XmlElement regionElement = AddRegion(region);

      IEnumerator windowEnumerator = region.GetEnumerator();
      IEnumerator filterEnumerator = filterRegion.GetEnumerator();

      // Snapshot for the emptiness test: if the counter was 12 before the windows and is still 12
      // after them, nothing was written and the region node is removed again.
      int temp = m_counter;

      // Both enumerators advance together and the loop ends as soon as either runs out, so extra
      // windows in the longer region are ignored.
      while (windowEnumerator.MoveNext() && filterEnumerator.MoveNext())
      {
        Window window = (Window)windowEnumerator.Current;
        Window filterWindow = (Window)filterEnumerator.Current;
        this.GetWindowSettings(window, filterWindow, regionElement, validOnly);
      }

      if (m_counter <= temp)    // Remove empty regions...
      {
        m_xmlDocument.DocumentElement.RemoveChild(regionElement);
      }

      return m_counter;
    }

    /// <summary>
    /// Reads one region back from XML into the layout; the counter is zeroed first, so the result
    /// counts only the values applied for this region.
    /// </summary>
    public int SetRegionSettings(Region region, Region filterRegion, bool validOnly)
    {
      m_counter = 0;

      // Lowercased to match the output of AddRegion and the normalization done on load.
      string regionName = region.L2PRegion.Name.ToLowerInvariant();

      IEnumerator windowEnumerator = region.GetEnumerator();
      IEnumerator filterEnumerator = filterRegion.GetEnumerator();

      while (windowEnumerator.MoveNext() && filterEnumerator.MoveNext())
      {
        Window window = (Window)windowEnumerator.Current;
        Window filterWindow = (Window)filterEnumerator.Current;
        this.SetWindowSettings(window, filterWindow, regionName, validOnly);
      }
      return m_counter;
    }

    /// <summary>
    /// Writes the part of the layout chosen by settingsName, a path of up to three names (region,
    /// window, attribute) separated by slashes or backslashes and compared case-insensitively. Only
    /// the first matching region and window are used. Returns the counter as left by the last Get
    /// call made, or 0 if nothing matched.
    /// </summary>
    public int GetSettings(string settingsName, LogicalChipLayout _eepromLayout, bool validOnly)
    {
      bool getControlVectors = false;
      // A path made of just two separators, forward or back, requests every region in full plus,
      // when enabled, the control vectors.
      if ((settingsName == "//") || (settingsName == "\\\\"))
      {
        getControlVectors = true;
      }

      // Example: "R/W" gives ["R","W"], while "//" gives three empty strings, which is why the
      // all-regions flag bypasses every name and length test below.
      string[] parts = settingsName.Split(new char[] { '/', '\\', '/' });
      RootElement();
      // RemoveAll also drops the root's attributes, so the name attribute is set again right
      // after.
      m_rootElement.RemoveAll();
      m_rootElement.SetAttribute(NAME, _settingName);

      int result = 0;

      if (_addHeaderInfo)
      {
        m_rootElement.SetAttribute("core_target", _eepromLayout.CoreVersion.Target);
        // DateTime.Now.ToString uses the current culture, so the date text varies with machine
        // settings.
        m_rootElement.SetAttribute("set_date", DateTime.Now.ToString());
        m_rootElement.SetAttribute("core_ver_rev_ref", _eepromLayout.CoreVersion.Version.ToString()+"."
                                                     + _eepromLayout.CoreVersion.Revision.ToString()+"."
                                                     + _eepromLayout.CoreVersion.Reference);
        m_rootElement.SetAttribute("core_date", _eepromLayout.CoreVersion.Date );
      }
      
      
      // Control vectors come before the regions in the output.
      if (getControlVectors && _withControlVector && (_eepromLayout is LogicalEepromLayout))
      {
        GetControlSettings(_eepromLayout as LogicalEepromLayout);
      }

      IEnumerator enumerator = _eepromLayout.GetEnumerator();
      while (enumerator.MoveNext())
      {
        Region region = (Region)enumerator.Current;

        if (region.L2PRegion.Name.ToLowerInvariant() == parts[0].ToLowerInvariant() || getControlVectors)
        {
          // A bare region name, or the all-regions request, writes the whole region through the
          // same path as the filtered case, using the region as its own filter.
          if ((parts.Length == 1) || getControlVectors)
          {
            result = this.GetRegionSettings(region, region, validOnly);
          }

          // Deeper paths always keep this region element, even when no window or attribute below
          // it matches.
          if (parts.Length>1 && getControlVectors == false)
          {
            XmlElement regionElement = AddRegion(region);

            IEnumerator windowEnumerator = region.GetEnumerator();
            while (windowEnumerator.MoveNext())
            {
              Window window = (Window)windowEnumerator.Current;

              // Matched against the full window name, while AddWindow writes the name with
              // "Window" removed, so the path has to use the unstripped name.
              if (window.L2PWindow.Name.ToLowerInvariant() == parts[1].ToLowerInvariant())
              {

                if (parts.Length == 2)
                {
                  result = this.GetWindowSettings(window, window, regionElement, validOnly);
                }

                if (parts.Length > 2)
                {
                  // With an attribute name given, the window element stays even if no attribute
                  // matches, and only the first match is written.
                  XmlElement windowElement = AddWindow(window, regionElement);

                  IEnumerator attributeEnumerator = window.GetEnumerator();
                  while (attributeEnumerator.MoveNext())
                  {
                    Belmerex.Lego2mm2.Attribute attribute = (Belmerex.Lego2mm2.Attribute)attributeEnumerator.Current;

                    if (attribute.L2P.Name.ToLowerInvariant() == parts[2].ToLowerInvariant())
                    {
                      result = this.GetAttributeSettings(attribute, attribute, windowElement, validOnly);

                      if (!getControlVectors)
                      {
                        break;
                      }
                    }
                  }
                }
                // Stops at the first window whose name matches.
                break;
              }
            }
          }
          // Stops after the first matching region unless all regions were requested.
          if (!getControlVectors)
          {
            break;
          }
        }
      } // End while
      return result;
    }

    /// <summary>
    /// Reads back into the layout every region that has a matching region element in the loaded
    /// XML, with no validity filtering. Control vectors are read first when enabled and the layout
    /// is a LogicalEepromLayout.
    /// </summary>
    public int SetSettings(LogicalChipLayout layout)
    {
      int counter = 0;

      if (_withControlVector && (layout is LogicalEepromLayout))
      {
        SetControlSettings(layout as LogicalEepromLayout);
      }

      IEnumerator regionEnumerator = layout.GetEnumerator();

      while (regionEnumerator.MoveNext())
      {
        Region region = (Region)regionEnumerator.Current;
        string regionName = region.L2PRegion.Name.ToLowerInvariant();

        // Example: with header "H" and prefix "p", region "r" gives H/p:region[@name='r'], one
        // level below the root.
        string startPath = m_settingHeader + "/" + _searchPrefix + "region[@name='" + regionName + "']";
        XmlNode startNode = null;

        startNode = m_xmlDocument.SelectSingleNode(startPath, _xmlnsManager);

        if (startNode != null)
         counter += SetRegionSettings(region, region, false);
      }

      return m_counter;
    }

    /// <summary>
    /// Applies XML values to the given attributes, each looked up by its own lowercased region and
    /// window names, with no validity filtering, and the counter grows from its current value.
    /// foreach casts every item to Attribute, so any other item type throws InvalidCastException.
    /// </summary>
    public void SetAttributeSettingsList(System.Collections.IEnumerable attributesList)
    { 
      foreach(Belmerex.Lego2mm2.Attribute attr in attributesList)
      {
        SetAttributeSettings(attr, attr, attr.L2P.Window.Region.Name.ToLowerInvariant(), 
                                                      attr.L2P.Window.Name.ToLowerInvariant(),     
                                                                                    false);
      }

    }

    /// <summary>
    /// Appends a region node directly under the document element, named with the lowercased region
    /// name; GetRegionSettings removes it again if it stays empty.
    /// </summary>
    private XmlElement AddRegion(Region region)
    {
      XmlElement regionElement = m_xmlDocument.CreateElement(_prefix, REGION, _URI);
      m_xmlDocument.DocumentElement.AppendChild(regionElement);
      regionElement.SetAttribute(NAME, region.L2PRegion.Name.ToLowerInvariant());
      return regionElement;
    }

    private XmlElement AddWindow(Window window, XmlElement regionEl)
    {
      string windowName = window.L2PWindow.Name;
      // Removes every occurrence of "Window", case-sensitively, before lowercasing: "GainWindow"
      // would be written as "gain".
      windowName = windowName.Replace("Window", "");

      XmlElement windowElement = m_xmlDocument.CreateElement(_prefix, WINDOW, _URI);
      regionEl.AppendChild(windowElement);
      windowElement.SetAttribute(NAME, windowName.ToLowerInvariant());
      return windowElement;
    }

    /// <summary>
    /// Writes one window's attributes, pairing each with the attribute at the same position in
    /// filterWindow, and removes the window node again when the counter did not grow. Returns the
    /// cumulative counter.
    /// </summary>
    private int GetWindowSettings(Window window, Window filterWindow, XmlElement regionEl, bool validOnly)
    {
      XmlElement windowElement = AddWindow(window, regionEl);

      IEnumerator attributeEnumerator = window.GetEnumerator();
      IEnumerator attributeFiltered = filterWindow.GetEnumerator();

      int temp = m_counter;

      while (attributeEnumerator.MoveNext() && attributeFiltered.MoveNext())
      {
        Belmerex.Lego2mm2.Attribute attribute = (Belmerex.Lego2mm2.Attribute)attributeEnumerator.Current;
        Belmerex.Lego2mm2.Attribute attributeF = (Belmerex.Lego2mm2.Attribute)attributeFiltered.Current;
        this.GetAttributeSettings(attribute, attributeF, windowElement, validOnly);
      }

      if (m_counter <= temp)    // Remove empty windows...
      {
        regionEl.RemoveChild(windowElement);
      }

      return m_counter;
    }

    /// <summary>
    /// Writes one attribute as a register node. Validity is read from attributeF, while the written
    /// values come from attribute. A cell kept as an empty node with no text marks a value that was
    /// invalid, and the Set path leaves such a cell untouched.
    /// </summary>
    private int GetAttributeSettings(Belmerex.Lego2mm2.Attribute attribute, Belmerex.Lego2mm2.Attribute attributeF, XmlElement windowEl, bool validOnly)
    {
      string attributeName = attribute.L2P.Name;

      // List collection checks the attribute's own first cell, not the filter's.
      if ((_attributeList != null) && (!validOnly || attribute.RawValue.IsValid(0, 0)))
      {
        _attributeList.Add(attribute);
      }

      // With row counter
      if (((attribute.RowCount > 1) || (attribute.ColumnCount > 1)) && (attributeF.RawValue.IsValid(0, 0) || !validOnly))
      {
        // Multi-cell attributes are written as rows and elements when the filter's first cell is
        // valid or validOnly is false; otherwise they fall to the branch below, whose filter test
        // then also fails, so nothing is written.
        XmlElement registerElement = m_xmlDocument.CreateElement(_prefix, REGISTER, _URI);
        windowEl.AppendChild(registerElement);
        registerElement.SetAttribute(NAME, attributeName.ToLowerInvariant());

        // Example: a 2x3 attribute with validOnly false yields rows no=1 and no=2, each holding
        // elements no=1 to no=3, and raises the counter by 6, empty elements included.
        for (int row = 0; row < attribute.RowCount; row++)
        {
          XmlElement rowElement = m_xmlDocument.CreateElement(_prefix, ROW, _URI);
          registerElement.AppendChild(rowElement);
          int r = row + 1;
          // Row and element numbers are 1-based in XML and 0-based in RawValue.
          rowElement.SetAttribute(NO, r.ToString());

          for (int column = 0; column < attribute.ColumnCount; column++)
          {
            // A row node is appended even if every element in it is skipped.
            if (attributeF.RawValue.IsValid(row, column) || !validOnly)
            {
              XmlElement elementElement = m_xmlDocument.CreateElement(_prefix, ELEMENT, _URI);
              rowElement.AppendChild(elementElement);
              int c = column + 1;
              elementElement.SetAttribute(NO, c.ToString());

              // Only a valid filter cell gets text; otherwise the element stays empty but is still
              // counted.
              if (attributeF.RawValue.IsValid(row, column))
              {
                XmlText text;
                if (m_interpreted)
                {
                  text = m_xmlDocument.CreateTextNode(attribute.CalculateInterpreted(attribute.RawValue[row, column]).ToString());
                }
                else
                {
                  text = m_xmlDocument.CreateTextNode(attribute.RawValue[row, column].ToString());
                }
                elementElement.AppendChild(text);
              }

              m_counter++;
            }
          }
        }
      }
      else // Without row counter
      {
        // For single-value attributes the filter may be null, because the multi-cell test above
        // short-circuits before touching attributeF when both counts are at most 1.
        if ((attribute.RawValue.IsValid(0, 0) || !validOnly)
          && ((attributeF != null && attributeF.RawValue.IsValid(0, 0)) || attributeF == null || !validOnly))
        {
          XmlElement registerElement = m_xmlDocument.CreateElement(_prefix, REGISTER, _URI);
          windowEl.AppendChild(registerElement);
          registerElement.SetAttribute(NAME, attributeName.ToLowerInvariant());

          // Here the written text depends on the attribute's own validity, so with validOnly false
          // an invalid value gives an empty register.
          if (attribute.RawValue.IsValid(0, 0))
          {
            XmlText text;
            if (m_interpreted)
            {
              text = m_xmlDocument.CreateTextNode(attribute.CalculateInterpreted(attribute.RawValue.Scalar).ToString());
            }
            else
            {
              text = m_xmlDocument.CreateTextNode(attribute.RawValue.Scalar.ToString());
            }
            registerElement.AppendChild(text);
          }

          // Counted whether or not text was added.
          m_counter++;
        }
      }

      return m_counter;
    }

    /// <summary>
    /// Reads one attribute's XML value or values into its RawValue, located through an XPath built
    /// from the setting header and the lowercased region, window and attribute names. Parsed values
    /// are range-checked by calling CalculateInterpreted, and each failure either throws
    /// MiscChipException or is logged, depending on the ignore flags.
    /// </summary>
    private void SetAttributeSettings(Belmerex.Lego2mm2.Attribute attribute, Belmerex.Lego2mm2.Attribute attributeF, string regionName, string windowName, bool validOnly)
    {
      string attributeName = attribute.L2P.Name.ToLowerInvariant();

      // An attribute joins the list when it is not read-only or read-only protection is off; the
      // LazyCache exception used below does not apply here.
      if ( (_attributeList != null)
        && ((attribute.L2P.FittingAccess != AccessEnum.ReadOnly) || !this._readOnlyEnabled) )
      {
        _attributeList.Add(attribute);
      }

      // With row counter
      if ((attribute.RowCount > 1) || (attribute.ColumnCount > 1))
      {
        // Each row is located by its element no=1, and further cells are taken from the following
        // siblings, so column order comes from element order in the file, not from the no
        // attributes.
        for (int row = 0; row < attribute.RowCount; row++)
        {
          int r = row + 1;
          int c = 1;

          string rowPath = m_settingHeader + "/" + _searchPrefix + "region[@name='" + regionName + "']/" + _searchPrefix + "window[@name='" + windowName + "']/" + _searchPrefix + "register[@name='" + attributeName + "']/" + _searchRowPrefix + "row[@no='" + r.ToString() + "']/" + _searchRowPrefix + "element[@no='" + c.ToString() + "']";
          XmlNode rowNode = null;

          rowNode = m_xmlDocument.SelectSingleNode(rowPath, _xmlnsManager);


          // The loop ends when the row is missing or its siblings run out; elements beyond
          // ColumnCount are ignored, and missing ones leave the remaining cells unchanged.
          for (int column = 0; (rowNode != null && column < attribute.ColumnCount); column++)
          {
            if (rowNode != null)
            {
              // A cell is written only when the filter cell is valid or validOnly is false, and
              // the attribute is writable: not read-only, of LazyCache memory type, or with
              // read-only protection off.
              if (attributeF.RawValue.IsValid(row, column) || !validOnly)
              {
                // support read only settings
                if ((attribute.L2P.FittingAccess != AccessEnum.ReadOnly) || (attribute.L2P.MemType == MemTypeEnum.LazyCache) || (!this._readOnlyEnabled))
                {
                  // An empty element holds a value that was invalid when saved: it stays as it is
                  if (rowNode.InnerXml.Length == 0)
                  {
                    // Moves to the next sibling without counting, so the cell keeps its current
                    // raw value.
                    rowNode = rowNode.NextSibling;
                    continue;
                  }

                  // Set value
                  try
                  {
                    // Double.Parse and UInt32.Parse both use the current culture; negative or
                    // non-numeric text goes to the catch below.
                    if (m_interpreted)
                    {
                      attribute.RawValue[row, column] = attribute.CalculateRaw(Double.Parse(rowNode.InnerXml));
                    }
                    else
                    {
                      attribute.RawValue[row, column] = UInt32.Parse(rowNode.InnerXml);
                    }
                  }
                  catch (Exception ex)
                  {
                    string stringToDisplay = string.Format("Invalid XML Settings value \"{0}\"=\"{1}\"", attribute.L2P.Name, rowNode.InnerXml);
                    stringToDisplay = stringToDisplay + " (" + ex.Message + ")";
                    if (_ignoreInvalidXmlSettingsError)
                    {
                      Evvonex.Common.Log.Warning(stringToDisplay);
                    }
                    else
                    {
                      throw new MiscChipException(stringToDisplay, eMISC_ERRORS.INVALID_XML_SETTINGS_VALUE);
                    }
                  }

                  try
                  {
                   // Any exception from CalculateInterpreted on the stored scalar is reported as
                   // out of range; when that is ignored, the new raw value stays in place.
                   attribute.CalculateInterpreted(attribute.RawValue.Scalar);
                  }
                  catch (Exception ex)
                  {
                    string stringToDisplay = string.Format("Value\"{0}\" out of range\"{1}\"", attribute.L2P.Name, rowNode.InnerXml);
                    stringToDisplay = stringToDisplay + " (" + ex.Message + ")";
                    if (_ignoreOutOfRangeXmlSettingsError)
                    {
                      Evvonex.Common.Log.Warning(stringToDisplay);
                    }
                    else
                    {
                      throw new MiscChipException(stringToDisplay, eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                    }
                  }

                  // Counted even when an ignored error was only logged.
                  m_counter++;

                  rowNode = rowNode.NextSibling;
                }
              }
            }
          }
        }
      }
      else // Without row counter
      {
        // A single value sits directly in the register node's text.
        string path = m_settingHeader + "/" + _searchPrefix + "region[@name='" + regionName + "']/" + _searchPrefix + "window[@name='" + windowName + "']/" + _searchPrefix + "register[@name='" + attributeName + "']";
        XmlNode node = null;
        node = m_xmlDocument.SelectSingleNode(path, _xmlnsManager);

        // An empty register holds a value that was invalid when saved: it stays as it is.
        if (node != null && node.InnerXml.Length > 0)
        {
          // Same filter and writability rules as the multi-cell branch.
          if (attributeF.RawValue.IsValid(0, 0) || !validOnly)
          {
            // support read only settings
            if ((attribute.L2P.FittingAccess != AccessEnum.ReadOnly) || (attribute.L2P.MemType == MemTypeEnum.LazyCache) || (!this._readOnlyEnabled))
            {
              try
              {
                if (m_interpreted)
                {
                  // CalculateRaw turns the parsed number into the raw value that the layout
                  // stores.
                  attribute.RawValue.Scalar = attribute.CalculateRaw(Double.Parse(node.InnerXml));
                }
                else
                {
                  attribute.RawValue.Scalar = UInt32.Parse(node.InnerXml);
                }
              }
              catch (Exception ex)
              {
                string stringToDisplay = string.Format("Invalid XML Settings value \"{0}\"=\"{1}\"", attribute.L2P.Name, node.InnerXml);
                stringToDisplay = stringToDisplay + " (" + ex.Message + ")";
                if (_ignoreInvalidXmlSettingsError)
                {
                  Evvonex.Common.Log.Warning(stringToDisplay);
                }
                else
                {
                  throw new MiscChipException(stringToDisplay, eMISC_ERRORS.INVALID_XML_SETTINGS_VALUE);
                }
              }

              try
              {
                attribute.CalculateInterpreted(attribute.RawValue.Scalar);
              }
              catch (Exception ex)
              {
                string stringToDisplay = string.Format("Value\"{0}\" out of range\"{1}\"", attribute.L2P.Name, node.InnerXml);
                stringToDisplay = stringToDisplay + " (" + ex.Message + ")";
                if (_ignoreOutOfRangeXmlSettingsError)
                {
                  Evvonex.Common.Log.Warning(stringToDisplay);
                }
                else
                {
                  throw new MiscChipException(stringToDisplay, eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }
              }

              m_counter++;
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads one window from XML by pairing its attributes with those of filterWindow in order; a
    /// window with no matching XML node is skipped entirely.
    /// </summary>
    private void SetWindowSettings(Window window, Window filterWindow, string regionName, bool validOnly)
    {
      string windowName = window.L2PWindow.Name;

      // Strips and lowercases exactly as AddWindow does, so a file written by this class is found
      // again.
      windowName = windowName.Replace("Window", "");
      windowName = windowName.ToLowerInvariant();

      string startPath = m_settingHeader + "/" + _searchPrefix + "region[@name='" + regionName + "']/" + _searchPrefix + "window[@name='" + windowName + "']";
      XmlNode startNode = null;
      startNode = m_xmlDocument.SelectSingleNode(startPath, _xmlnsManager);

      if (startNode != null)
      {
        IEnumerator attributeEnumerator = window.GetEnumerator();
        IEnumerator attributeFiltered = filterWindow.GetEnumerator(); 

        while (attributeEnumerator.MoveNext() &&  attributeFiltered.MoveNext())
        {
          Belmerex.Lego2mm2.Attribute attribute = (Belmerex.Lego2mm2.Attribute)attributeEnumerator.Current;
          Belmerex.Lego2mm2.Attribute attributeF = (Belmerex.Lego2mm2.Attribute)attributeFiltered.Current;

          this.SetAttributeSettings(attribute, attributeF, regionName, windowName, validOnly);
        }
      }
    }

    /// <summary>
    /// Writes the control section: one region and one window named control, then one register per
    /// entry of _controlsList. The fixed register gets a single row, the mode register one row per
    /// mode, and both program registers one row per physical program. These values do not change
    /// the counter.
    /// </summary>
    private void GetControlSettings(LogicalEepromLayout eepromlayout)
    {
      XmlElement regionElement = m_xmlDocument.CreateElement(_prefix, REGION, _URI);
      m_xmlDocument.DocumentElement.AppendChild(regionElement);
      regionElement.SetAttribute(NAME, CONTROL_REGION);  //control

      XmlElement windowElement = m_xmlDocument.CreateElement(_prefix, WINDOW, _URI);
      regionElement.AppendChild(windowElement);
      windowElement.SetAttribute(NAME, CONTROL_WINDOW);  // control

      foreach (string controlId in _controlsList)
      {
        XmlElement registerElement = m_xmlDocument.CreateElement(_prefix, REGISTER, _URI);
        windowElement.AppendChild(registerElement);
        registerElement.SetAttribute(NAME, controlId);

        switch (controlId)
        {
          case FIXED_CONTROL:
            {
              GetControlValues(0, eepromlayout.FixedContainer.ControlVector, registerElement);
            }
            break;
          case MODE_CONTROL:
            {
              for (int modeIndex = 0; modeIndex < eepromlayout.ModesContainer.Count; modeIndex++)
              {
                GetControlValues(modeIndex, eepromlayout.ModesContainer[modeIndex].ControlVector, registerElement);
              }
            }
            break;
          case PROG_CONTROL:
            {
              for (int progIndex = 0; progIndex < eepromlayout.PhysicalProgramsContainer.Count; progIndex++)
              {
                GetControlValues(progIndex, eepromlayout.PhysicalProgramsContainer[progIndex].ControlVector, registerElement);
              }
            }
            break;
          case PROG_MODE_CONTROL:
            {
              for (int progModeIndex = 0; progModeIndex < eepromlayout.PhysicalProgramsContainer.Count; progModeIndex++)
              {
                // The program-mode register reads ProgramModeVector rather than ControlVector from
                // each physical program.
                GetControlValues(progModeIndex, eepromlayout.PhysicalProgramsContainer[progModeIndex].ProgramModeVector, registerElement);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Appends row rowIndex+1 with one element per vector entry. Either vector type is accepted;
    /// any other object gives a length of 0 and an empty row.
    /// </summary>
    private void GetControlValues(int rowIndex, object vector, XmlElement registerEl)
    {
      ControlVector controlVector = null;
      ProgramModeControlVector programModeVector = null;
      int vectorLength = 0;
      System.Nullable<int> value = 0;

      if (vector is ControlVector)
      {
        controlVector = vector as ControlVector;
        vectorLength = controlVector.Length;
      }

      if (vector is ProgramModeControlVector)
      {
        programModeVector = vector as ProgramModeControlVector;
        vectorLength = programModeVector.Length;
      }

      XmlElement rowElement = m_xmlDocument.CreateElement(_prefix,ROW , _URI);
      registerEl.AppendChild(rowElement);

      int r = rowIndex + 1;
      rowElement.SetAttribute(NO, r.ToString());
      for (int column = 0; column < vectorLength; column++)
      {
        XmlElement elementElement = m_xmlDocument.CreateElement(_prefix,ELEMENT, _URI);
        rowElement.AppendChild(elementElement);
        int c = column + 1;
        elementElement.SetAttribute(NO, c.ToString());

        if (controlVector != null)
        {
          System.Nullable<int> controlValue = controlVector[column];
          // Null entries are written as 0, so after the file is read back they become 0. Example:
          // entries 3, null, 7 give elements "3", "0", "7".
          value = controlValue.HasValue ? controlValue.GetValueOrDefault() : 0;
        }
        if (programModeVector != null)
        {
          System.Nullable<int> programModeValue = programModeVector[column];
          value = programModeValue.HasValue ? programModeValue.GetValueOrDefault() : 0;
        }

        XmlText text = m_xmlDocument.CreateTextNode(value.ToString());
        elementElement.AppendChild(text);
      }
    }

    /// <summary>
    /// Reads the control section back into the layout's control vectors, walking the same registers
    /// and row counts as GetControlSettings.
    /// </summary>
    public void SetControlSettings(LogicalEepromLayout eepromlayout)
    {
      string cregion = CONTROL_REGION;  //control
      string cwindow = CONTROL_WINDOW;   //control

      foreach (string controlId in _controlsList)
      {
        // Left open after row[@no= so that the row number can be appended for each call.
        var path =m_settingHeader + "/"
          + _searchPrefix + "region[@name='" + cregion + "']/"
          + _searchPrefix + "window[@name='" + cwindow + "']/"
          + _searchPrefix + "register[@name='" + controlId + "']/"
          + _searchRowPrefix + "row[@no=";

        switch (controlId)
        {
          case FIXED_CONTROL:
            {
              // A fresh builder is made for each row because SetControlValues appends the row
              // number to the builder it receives.
              StringBuilder tmpPath = new StringBuilder(path);
              SetControlValues(0, eepromlayout.FixedContainer.ControlVector, tmpPath);
            }
            break;
          case MODE_CONTROL:
            {
              for (int modeIndex = 0; modeIndex < eepromlayout.ModesContainer.Count; modeIndex++)
              {
                StringBuilder tmpPath = new StringBuilder(path);
                SetControlValues(modeIndex, eepromlayout.ModesContainer[modeIndex].ControlVector, tmpPath);
              }
            }
            break;
          case PROG_CONTROL:
            {
              for (int progIndex = 0; progIndex < eepromlayout.PhysicalProgramsContainer.Count; progIndex++)
              {
                StringBuilder tmpPath = new StringBuilder(path);
                SetControlValues(progIndex, eepromlayout.PhysicalProgramsContainer[progIndex].ControlVector, tmpPath);
              }
            }
            break;
          case PROG_MODE_CONTROL:
            {
              for (int progModeIndex = 0; progModeIndex < eepromlayout.PhysicalProgramsContainer.Count; progModeIndex++)
              {
                StringBuilder tmpPath = new StringBuilder(path);
                SetControlValues(progModeIndex, eepromlayout.PhysicalProgramsContainer[progModeIndex].ProgramModeVector, tmpPath);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Completes the XPath with the quoted row number and copies the row's child values, in
    /// document order, into the vector; a missing row leaves the vector unchanged.
    /// </summary>
    private void SetControlValues(int rowIndex, object vector, StringBuilder search)
    {
      ControlVector controlVector = null;
      ProgramModeControlVector programModeVector = null;
      int vectorLength = 0;
      int value = 0;
      if (vector is ControlVector)
      {
        controlVector = vector as ControlVector;
        vectorLength = controlVector.Length;
      }

      if (vector is ProgramModeControlVector)
      {
        programModeVector = vector as ProgramModeControlVector;
        vectorLength = programModeVector.Length;
      }

      // Example: rowIndex 2 appends '3'], giving ...row[@no='3'].
      search.Append("'"+(rowIndex + 1).ToString()+"']");

      XmlNode rowNode = m_xmlDocument.SelectSingleNode(search.ToString(), _xmlnsManager);
      if (rowNode != null)
      {
        XmlNode child = rowNode.FirstChild;
        int index = 0;
        // Stops at vectorLength; surplus children are ignored, and a shorter row leaves the later
        // entries unchanged.
        while (child != null && index < vectorLength)
        {
          // Children whose text is not an integer are passed over without using up a vector
          // position, so the next integer fills that slot; the elements' no attributes are not
          // read.
          if (Int32.TryParse(child.InnerXml, out value))
          {
            if (controlVector != null) controlVector[index] = value;
            if (programModeVector != null) programModeVector[index] = value;

            index++;
          }
          child = child.NextSibling;
        }
      }
    }
    #endregion
  }
}
