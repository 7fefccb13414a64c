/*
 * Factory contract that builds a chip from identification plus program numbers, or builds a
 * communication device; an internal enum holds two selection flags.
 */
using System.Collections.Generic;

namespace Fusion
{
  enum CHIP_DESCRIPTION_SELECT_FLAG
  {
    GENERIC_CHIP = 0,
    BF_SPECIALIZED_CHIP = 1,
  }

  public interface IChipFactory
  {
    IChip CreateChip(HIIdentification identification, ICollection<int> programNumberList);
    ICommunicationDevice CreateCommunicationDevice();
  }
}
