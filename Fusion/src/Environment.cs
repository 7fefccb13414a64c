using System;

using Fusion.Effects;

namespace Fusion
{
    /// <summary>
    /// The Environment class keeps the information related to the EnvironmentType
    /// </summary>
    public class Environment
       : ChipFunctionality , IEnvironment
    {
        Programs _program;
        eENVIRONMENT_TYPE _environmentType;

        public Programs Program
        {
            get { return _program; }
        }

        /// <summary>
        /// The environment type
        /// </summary>
        public eENVIRONMENT_TYPE EnvironmentType
        {
            get { return _environmentType; }
        }

        /// <summary>
        /// Constructor for an Environment object.
        /// </summary>
        /// <param name="environmentType"></param>
        public Environment(eENVIRONMENT_TYPE environmentType, Programs program):
            base (program.ParentFusionChip)
        {
            _program = program;

            _environmentType = environmentType;

            FunctionID = eCHIP_FUNCTIONALITY.ENVIRONMENT;
        }//end Environment

        /// <summary>
        /// Method for indicating whether an active program has an environment defined.
        /// </summary>
        public void SupportEnvironment()
        {
            // Passing true appears to create the physical mode if it is missing, which is how an
            // environment gets its support.
            m_fusionChip.EnvironmentModes.GetPhysicalMode(_program.ProgramNumber, _environmentType, true);
        }//end SupportEnvironment

        /// <summary>
        /// Method for clearing an environment from an active program.
        /// </summary>
        public void ClearEnvironment()
        {
            m_fusionChip.EnvironmentModes.ClearPhysicalMode(_program.ProgramNumber, _environmentType);
        }//end ClearEnvironment

        /// <summary>
        /// Method for being aware of the membership between active program and 
        /// EnvironmentType.
        /// </summary>
        /// <returns>True or false depending on the membership status</returns>
        public bool IsSupported()
        {
            bool retVal = false;
            // A physical mode greater than 0 counts as supported. Passing false looks the mode up
            // without creating it.
            if (m_fusionChip.EnvironmentModes.GetPhysicalMode(_program.ProgramNumber, _environmentType, false) > 0)
            {
                retVal = true;
            }

            return retVal;
        }//end IsSupported

        /// <summary>
        /// Method for activating the physical mode of the environment
        /// </summary>
        public void Activate()
        {
            int physicalMode = 0;
            physicalMode = m_fusionChip.EnvironmentModes.GetPhysicalMode(_program.ProgramNumber, _environmentType, false);
            // Environments without a physical mode are quietly left inactive.
            if (physicalMode > 0)
            {
                m_fusionChip.EnvironmentModes.ActivateMode(physicalMode);
            }
        }//end Activate

        /// <summary>
        /// Method for checking whether the references Environment is the active environment.
        /// </summary>
        /// <returns>True or false depending on the active status</returns>
        public bool IsActive()
        {
            return m_fusionChip.EnvironmentModes.IsActiveEnvironment(_program.ProgramNumber, _environmentType);
        }//end IsActive

        #region Effect provider methods


        protected internal override void BuildEffects(HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY chipFunctionality, EffectInfo effectInfo)
        {
            // Only rows meant for environments are built here, so rows for other functions are
            // ignored.
            if (chipFunctionality == this.FunctionID)
            {
                base.BuildEffects(RegionID, chipFunctionality, effectInfo);
            }
        }

        protected internal override eEFFECT_STATUS CheckEffects()
        {
            return base.CheckEffects();
        }

        #endregion
    }//end class Environment
}
