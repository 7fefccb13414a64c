/*
 * Connects the shared change handling to an ALOHA02 chip: the constructor passes the chip to the
 * base class, and AlohaChip casts it back.
 */
using Belmerex.Lego2mm2;

namespace Fusion.Aloha02
{
    public class ChangeHandlerAloha02 : ChangeHandler
    {
        #region private
        #region Properties
        private Aloha02Chip AlohaChip
        {
            get { return _fusionChip as Aloha02Chip; }
        }
        #endregion
        #endregion

        #region Public
        public ChangeHandlerAloha02(FusionChip fusionChip)
            : base(fusionChip)
        {
        }
        #endregion
    }
}
