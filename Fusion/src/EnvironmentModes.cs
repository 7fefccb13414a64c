/*
 * Base class for mapping a program and an environment type to a physical mode number on the chip.
 * It holds the counts of programs, environment types and mode regions that derived classes use.
 * Derived classes supply the mode lookup, clearing and vector listing. The shared helpers compute
 * a mode slot from program and environment, switch the active mode, and find which environment's
 * mode matches the chip's current one.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Fusion
{
    public abstract class EnvironmentModes
    {
        protected int _nbrOfPrograms;
        protected int _nbrOfEnvironment;
        protected int _maxPhysicalModes;
        protected FusionChip _fusionChip;
        protected bool _initialized = false;

        #region ABSTRACT
        public abstract int GetPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType, bool assignFreeMode);
        public abstract void ClearPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType);
        protected abstract int GetFreeMode();
        public abstract void ClearEnvironment(int programIndex);
        public abstract List<List<int?>> GetEnvironmentVectors(int pogNumber);      
        #endregion 

        #region PUBLIC FUNCTIONS
        public EnvironmentModes(FusionChip fusionChip, int nbrOfPrograms, int nbrOfEnvironment, int nbrOfModeRegion)
        {
            _nbrOfPrograms = nbrOfPrograms; // Defines how many program ctrl there is on chip
            _nbrOfEnvironment = nbrOfEnvironment;  // Defines how many environment type there is on chip
            _maxPhysicalModes = nbrOfModeRegion;  // Defines how many mode regions there is on chip
            _fusionChip = fusionChip;
        }
        public void Initialize() 
        {
        }
        #endregion

        #region INTERNAL
        /// <summary>
        /// Activates the mode on the device, or in simulation only records it in ChipStatus; both
        /// paths then block the calling thread for 500 ms.
        /// </summary>
        internal virtual void ActivateMode(int modeNumber)
        {
            int waitTime = 500;


            if (!_fusionChip.Simulation)
            {
                _fusionChip.PIFCommands.ActivateMode(modeNumber);
            }
            else
            {
                _fusionChip.ChipStatus.SetModeNumber(modeNumber);
            }
            Thread.Sleep(waitTime);
        }

        /// <summary>
        /// This method gets free mode number
        /// </summary>
        internal protected int GetFreeMode(int progNumber, eENVIRONMENT_TYPE env)
        {
            int modeNumber = -1;

            // Mode slots are laid out as one block of _nbrOfEnvironment per program, numbered from
            // 1. With 3 environment types, program 2 and an environment of value 1 give (2-1)*3 +
            // 2 = 5. Programs 5 and up get -1, and this method does not check whether the slot is
            // already in use.
            if (progNumber < 5)
            {
                modeNumber = (progNumber - 1) * _nbrOfEnvironment + ((int)env + 1);
            }

            return modeNumber;
        }

        /// <summary>
        /// Returns the first environment type, in Enum.GetValues order, whose mapped mode is the
        /// chip's current mode; SPEECH is returned when none matches.
        /// </summary>
        internal eENVIRONMENT_TYPE GetModeEnvironment(int progNbr, int modeNbr)
        {
            eENVIRONMENT_TYPE env=eENVIRONMENT_TYPE.SPEECH;
            foreach (eENVIRONMENT_TYPE type in (eENVIRONMENT_TYPE[])Enum.GetValues(typeof(eENVIRONMENT_TYPE)))
            {
                if (IsActiveEnvironment(progNbr, type))
                {
                    env = type;
                    break;
                }
            }
            return env;
        }

        /// <summary>
        /// An environment is active when the program's mapped mode, looked up without claiming one,
        /// equals the chip's current mode; a value of 0 or less on either side is never active.
        /// </summary>
        internal bool IsActiveEnvironment(int programNbr, eENVIRONMENT_TYPE environmentType)
        {
            int mode=0;
            int pogMode = 0;
            bool isActive=false;
        
            pogMode = _fusionChip.ChipStatus.Mode;
            mode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNbr, environmentType, false);
            if (mode > 0 && pogMode > 0)
            {
                if (mode == pogMode)
                {
                    isActive = true;
                }
            }
            return isActive;
        }
        #endregion

    }
}
