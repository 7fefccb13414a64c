/*
 * WAM medium whose constructor only sets near-link maximum retransmissions to 6 and the time-out
 * to 5000.
 */
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Fusion
{
    class BelverioMediumNEARcom : WAM
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal BelverioMediumNEARcom()
        {
            NearLinkMaxRetransmissions = 6;
            NearLinkTimeOut = 5000;
        }
    }
}
