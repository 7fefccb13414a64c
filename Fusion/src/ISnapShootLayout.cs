namespace Fusion
{
    /// <summary>A snapshot of a chip's simulation layout.</summary>
    public interface ISnapShootLayout
    {
        int InstanceNumber { get; }
    }
}
