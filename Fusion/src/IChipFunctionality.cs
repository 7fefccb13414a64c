namespace Fusion
{
    /// <summary>A functionality of a chip (accoustics, general purpose, programs, environments, data recording) as callers hold it.</summary>
    public interface IChipFunctionality
    {
    }
}
