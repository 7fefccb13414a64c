/*
 * DetectIIC medium that adds nothing; its constructor only calls the base.
 */
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Fusion
{
    class BfChipDetect : DetectIIC
    {
        internal BfChipDetect()
            : base()
        {
        }
    }
}
