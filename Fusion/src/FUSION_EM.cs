/*
 * DBAccess reads named text resources. It creates a single ResourceService for "EM" on first use
 * and keeps it in static fields, so every DBAccess instance shares it. Each getter calls
 * Initialize first, so callers do not need to call it themselves. ProgrammingMediumDescription is
 * a plain holder of three string properties.
 */
using System.IO;
using System.Xml;

using Belmerex.BaseTypes;
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.Adapter;
using Belmerex.Lego2mm2.Description;
using Belmerex.Lego2mm2.Tags;
using Belmerex.Lego2mm2.MediumDescriptions;
using Belmerex.Lego2mm2.MediumDescriptions.Description;
using Belmerex.Lego2mm2.MediumDescriptions.Exceptions;

using Evvonex.Common;

namespace Fusion
{  
    class ProgrammingMediumDescription
    {
        public string type { get; set; }
        public string serialNumber { get; set; }
        public string comment { get; set; }
    }

    /// <summary>
    /// Description:
    ///      Class to access the Database, Directories and other file sources.
    ///      The DBAccess use resources from EM and read the data file.
    /// 
    /// </summary>
    public class DBAccess
    {
        #region Private variables
        /// <summary>
        /// These fields are static, so one Initialize call on any instance serves all instances.
        /// </summary>
        private static bool _initialized = false;
        private static ResourceService _resourceService;
        #endregion

        #region Constructor
        public DBAccess()
        {
        }

        public void Initialize()
        {
            // Later calls return here and reuse the existing service instead of creating a new
            // one.
            if (_initialized)
            {
                return;
            }
            
            _resourceService = new ResourceService("EM");            
            _initialized = true;
        }        

        /// <summary>
        /// This method and GetOffChipSettings do the same lookup by resource name and differ only
        /// in their names.
        /// </summary>
        public TextReader GetHIEffectStates(string name)
        {
            Initialize();
            return _resourceService.GetTextReaderResourceByName(name);
        }
       
        public TextReader GetOffChipSettings(string name)
        {
            Initialize();            
            return _resourceService.GetTextReaderResourceByName(name);
        }
        #endregion
    }    
}
