namespace Fusion
{
    /// <summary>The accoustics functionality of a chip.</summary>
    public interface IAccoustics : IChipFunctionality
    {
    }
}
