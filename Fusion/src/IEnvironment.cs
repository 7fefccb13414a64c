namespace Fusion
{
    /// <summary>An environment of a program (its automatics).</summary>
    public interface IEnvironment : IChipFunctionality
    {
    }
}
