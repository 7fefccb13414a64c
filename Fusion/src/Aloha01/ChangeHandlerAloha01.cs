/*
 * Specializes the change handler for an Aloha01Chip, adding a typed chip accessor.
 */
namespace Fusion.Aloha01
{
  public class ChangeHandlerAloha01 : ChangeHandler
  {
    /// <summary>
    /// Yields null when the chip passed to the constructor is not an Aloha01Chip.
    /// </summary>
    Aloha01Chip AlohaChip { get { return _fusionChip as Aloha01Chip; } }
    
    
    public ChangeHandlerAloha01(FusionChip fusionChip)
      : base(fusionChip)
    {
    }
  }
}
