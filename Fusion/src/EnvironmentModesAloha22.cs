using System.Collections.Generic;
using System.Xml.Serialization;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA22;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout;

namespace Fusion
{
  /// <summary>
  /// Initial physical mode layout for ALOHA22 Chip. 
  /// </summary>
  /// <remarks>
  /// The different transitions for EepromLayoutCollection fills out the modes in the EEPROM simulation and
  /// and the HA3L1Simulation + NPSim EEPROM layout. While Environmentmode is used to get the mode for Physical Programs.
  /// </remarks>
  public class EnvironmentModesAloha22 : EnvironmentModes
  {
    #region Constructor
    private Fusion.Aloha22.Aloha22Chip _alohaChip;

    public EnvironmentModesAloha22(FusionChip fusionChip, int nbrOfPrograms, int nbrOfEnvironment, int nbrOfModeRegion)
      : base(fusionChip, nbrOfPrograms, nbrOfEnvironment, nbrOfModeRegion)
    {
      // This cast throws when the chip is not an Aloha22Chip, so this mode manager works only with
      // that chip.
      this._alohaChip = (Aloha22.Aloha22Chip)fusionChip;
    }
    #endregion 
  
    #region Methods
    // Assigns a physical Mode for this environment if current Mode is 0 and assignFreeMode is true
    // If assignFreeMode is false and current mode is 0, 0 will be returned. 
    public override int GetPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType, bool assignFreeMode)
    {
      // programNbr is one-based here, unlike ClearEnvironment and GetEnvironmentVectors, which
      // take zero-based indices.
      ProgramModeControlVector simModeVectors = (this._alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNbr - 1].ProgramModeVector;
      
      int physicalMode = -1;
      // The environment type is used directly as the slot index, and the slot may be null.
      int? arrayValue = simModeVectors[(int)environmentType];
      
      if (arrayValue != null)
      {
        physicalMode = (int)arrayValue;  
      } 
      
      // Null, zero and negative values all count as no mode assigned.
      if (physicalMode <= 0)
      {
        if (assignFreeMode)
        {
          int freeMode = this.GetFreeMode(programNbr, environmentType);
          
          if (freeMode > 0)
          {
            // The free mode is stored only when one was found; otherwise the -1 from GetFreeMode
            // is returned without being written.
            simModeVectors[(int)environmentType] = freeMode;
          }
          physicalMode = freeMode;
        }          
      }
      return physicalMode;
    }

    /// <summary>
    /// Writes 0 rather than the -1 used by ClearEnvironment; both count as unassigned in
    /// GetPhysicalMode.
    /// </summary>
    public override void ClearPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType)
    {
      (this._alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNbr - 1].ProgramModeVector[(int)environmentType] = 0;
    }    
    
    /// <summary>
    /// Ge free mode
    /// </summary>
    protected override int GetFreeMode()
    {
      // Starting at true lets the loop enter; each pass asks whether any program or environment
      // already uses modeNumber.
      bool bModeFound = true;
      int modeNumber = 1;
      int freeMode = -1;

      // Gives the lowest mode number from 1 to _maxPhysicalModes that no program uses, or -1 when
      // all are taken. For example, if modes 1 and 3 are in use, the result is 2.
      while (modeNumber <= this._maxPhysicalModes && bModeFound != false)
      {
        bModeFound = false;

        for (int ii = 0; ii < this._nbrOfPrograms; ii++)
        {
          ProgramModeControlVector modeVectors = (this._alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[ii].ProgramModeVector;

          for (int env = 0; env < this._nbrOfEnvironment; env ++)
          {
            // The null test runs after the comparison, but a null int? never equals modeNumber, so
            // null slots are skipped either way.
            if (modeVectors[env] == modeNumber && modeVectors[env] != null)
            {
              bModeFound = true;
              break;
            }
          }
          if (bModeFound) break;
        }
        if (!bModeFound)
        {
          freeMode = modeNumber;
          break;
        }
        modeNumber++;
      }
      
      return freeMode;
    }
    


    /// <summary>
    /// programIndex is zero-based; every environment slot of that program becomes -1, which marks
    /// it as unassigned.
    /// </summary>
    public override void ClearEnvironment(int programIndex)
    {
      ProgramModeControlVector modeVectors = (this._alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programIndex].ProgramModeVector;
      
      for (int env = 0; env < this._nbrOfEnvironment; env++)
      {
        modeVectors[env] = -1;
      }      
    }

    public override List<List<int?>> GetEnvironmentVectors(int pogNumber)
    {
      List<int?> environment;
      List<List<int?>> environmentVector = new List<List<int?>>();

      int nbrOfPrograms = (this._alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms.Count;
      // An out-of-range program or an empty layout gives an empty list, not an exception.
      // pogNumber equal to the count is out of range as well.
      if (pogNumber >= nbrOfPrograms || nbrOfPrograms == 0) return environmentVector;

      // pogNumer is zero based. 
      // set up range
      if (pogNumber < 0) // get all 
      {
        pogNumber = 0;
      }
      else // get only one
      {
        // For a single program the upper bound becomes pogNumber+1, so the loop runs once; a
        // negative value returns every program.
        nbrOfPrograms = pogNumber+1;
      }
      for (int ii = pogNumber; ii < nbrOfPrograms; ii++)
      {
        environment = new List<int?>();
        ProgramModeControlVector modeVectors = (this._alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[ii].ProgramModeVector;
        for (int env = 0; env < modeVectors.Length; env++)
        {
          environment.Add(modeVectors[env]);
        }
        environmentVector.Add(environment);
      }
      return environmentVector;
    }
    #endregion 
  }
}
