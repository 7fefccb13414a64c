// Stand-in for Belmerex.Lego2mm2.Core.LayerCode, part of the core types of the programming device library (chip identification, device information, error layers).

namespace Belmerex.Lego2mm2.Core
{
    public enum LayerCode { CHIPFLOW, FLASHTARGCFG, MEDIUM }
}
