/*
 * Program contract that combines the program, chip-functionality and effect provider interfaces
 * with active-program access, a firmware-wise setter, and reading or replacing the program number
 * list for each ePST_GROUP.
 */
using System.Collections.Generic;

namespace Fusion
{
  public interface IAllPrograms : IProgramProvider, IChipFunctionality, Fusion.Effects.IEffectProvider
  {
    int GetActiveProgram();
    void SetActiveProgram(int programNumber);
    void SetActiveProgramFirmwareWise(int programNumber);
    ICollection<int> GetProgramNumbersInPstList(ePST_GROUP pstID);
    void SetProgramNumbersInPstList(ePST_GROUP pstID, ICollection<int> pstList);
  }
}
