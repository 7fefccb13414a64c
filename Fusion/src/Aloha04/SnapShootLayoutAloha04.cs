/*
 * Keeps a separate copy of an EEPROM layout and writes it back on demand. The constructor copies
 * the given layout into a new LogicalEepromLayout instance, with CopyFrom's flag set to false.
 * CopyTo copies that instance into a target layout with the flag set to true.
 */
using Evvonex.Model.BaseTypes;
using Belverio.MemoryMaps.ALOHA04;
using Evvonex.ModelNet;
using Belmerex.Lego2mm2;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout;


namespace Fusion.Aloha04
{
    public class SnapShootLayoutAloha04 : SnapShootLayout
    {
        #region Data members

        /// <summary>
        /// Snapshot of the chip memory layout in the EEPROM / RAM
        /// </summary>
        private LogicalEepromLayout _snapShootLayout;
        #endregion

        #region Properties
        public Belmerex.Lego2mm2.LogicalEepromLayout SnapShootLayout
        {
            get
            {
                return _snapShootLayout;
            }
        }
        #endregion
        #region Constructor
        public SnapShootLayoutAloha04(LogicalEepromLayout eepromLayout) : base(eepromLayout)
        {
            this._snapShootLayout = new LogicalEepromLayout();
            this._snapShootLayout.CopyFrom(eepromLayout,false);
        }
        #endregion

        #region Methods 
        public override void CopyTo(Belmerex.Lego2mm2.LogicalEepromLayout eepromLayout)
        {
            eepromLayout.CopyFrom(this._snapShootLayout,true);
        }
        #endregion
    }
}
