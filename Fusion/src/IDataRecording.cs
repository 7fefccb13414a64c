/*
 * Chip functionality for recorded data that exposes effects and clears all recordings.
 */
using Microsoft.Win32;
using Fusion.Effects;
using Belmerex.BaseTypes;

namespace Fusion
{
    public interface IDataRecording : IChipFunctionality, IEffectProvider
    {
        void ClearAllRecordedData(bool repairCRC);
    }

} // Fusion namespace
