using System;
using System.Collections.Generic;
using System.Reflection;

namespace Fusion.Effects
{
#if STALE_EFFECTS_AUDIBILITY // a stale copy of Fusion.eAUDIBILITY / eAUDIBLE_CONDITION; the Fusion pair is built
    public enum eAUDIBILITY {
        ALWAYS,
        CONDITIONAL
    }

    public enum eAUDIBLE_CONDITION {
        NULL_CONDITION,
        CURRENT_REGION,
        PROGRAM
    }
#endif

    /// <summary>
    /// Maps effect names to EffectInfo, filled by a target-specific class chosen from the
    /// identification's target name.
    /// </summary>
    internal class EffectFunctionality
    {
        protected Dictionary<String, EffectInfo> _effectFunctionality;
        protected FusionChip _fusionChip;

        public EffectFunctionality(FusionChip fusionChip)
        {
            _effectFunctionality = new Dictionary<string, EffectInfo>();
            _fusionChip = fusionChip;
        }

        /// <summary>
        /// An empty target name leaves the dictionary empty, so every effect is GENERAL_PURPOSE.
        /// </summary>
        public void Initialize(HIIdentification hiIdentification)
        {
            if (hiIdentification.TargetName != "")
            {
                // Fusion has shared namespace
                Type thisType = _fusionChip.GetType();
                // For example, target name X in namespace N gives N.EffectFunctionalityX.
                string classPath = String.Format("{0}.{1}{2}", thisType.Namespace, "EffectFunctionality", hiIdentification.TargetName);

                try
                {
                    Assembly asmbl = System.Reflection.Assembly.GetExecutingAssembly();
                    Type classType = asmbl.GetType(classPath);
                    object[] initializeList = new object[] { _effectFunctionality };
                    // The constructor of the loaded class fills the shared dictionary; the
                    // instance itself is not kept.
                    object loadEffectFunctionality = Activator.CreateInstance(classType, initializeList);
                    EffectFunctionalityFusion effectFunctionalityFusion = (EffectFunctionalityFusion)loadEffectFunctionality;
                }
                catch (EffectException)
                {
                    // An EffectException passes through unchanged; any other failure, including a
                    // missing class, becomes an EffectException naming the class path.
                    throw; // Just rethrow. Falls through on exceptions in catch(Exception ex) below if throw isn't here. 
                }
                catch (Exception ex) 
                {
                    throw new EffectException("Error while creating \"" + classPath + "\". Reason: " + ex.Message,
                            eEFFECT_STATUS.ERR_CREATING_EFFECT_FUNTIONALITY_LIST, ex);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown effect name.
        /// </summary>
        internal EffectInfo GetEffectInfo(string effectName)
        {
            EffectInfo effectInfo = null;
            _effectFunctionality.TryGetValue(effectName, out effectInfo);
            return effectInfo;
        }

        public eCHIP_FUNCTIONALITY GetEffectFunctionality(string effectName)
        {
           eCHIP_FUNCTIONALITY chipFunctionality;
           EffectInfo effectInfo;
           if (!_effectFunctionality.TryGetValue(effectName, out effectInfo))
           {
               chipFunctionality = eCHIP_FUNCTIONALITY.GENERAL_PURPOSE;
           }
           else
           {
               chipFunctionality = effectInfo.ChipFunctionality;
           }
           return chipFunctionality;
        }
    }

    /// <summary>
    /// Identifies which ChipFunctionality an effect belongs to and its effect index.
    /// Used in the EffectFunctionality class.
    /// </summary>
    public class EffectInfo
    {
        private eCHIP_FUNCTIONALITY _chipFunctionality;
        private int _effectIndex;
        private eAUDIBILITY _audiblility;
        private eAUDIBLE_CONDITION _audibleCondition;
        public eCHIP_FUNCTIONALITY ChipFunctionality
        {
            get { return _chipFunctionality; }
        }

        public int EffectIndex
        {
            get { return _effectIndex; }
        }

        internal eAUDIBILITY Audibility
        {
            get { return _audiblility; }
        }
        
        internal eAUDIBLE_CONDITION AudibilityCondition
        {
            get { return _audibleCondition; }
        }

        public EffectInfo(eCHIP_FUNCTIONALITY chipFunctionality, int effectIndex, eAUDIBILITY audiblility,
            eAUDIBLE_CONDITION audibleCondition = eAUDIBLE_CONDITION.NONE)
        {
            _chipFunctionality = chipFunctionality;
            _effectIndex = effectIndex;
            _audiblility = audiblility;
            _audibleCondition = audibleCondition;
        }
    }
}
