/*
 * Implements the general-purpose functions shared by Fusion chip types on top of
 * ChipFunctionality, and leaves chip-specific work such as muting, fitting mode and branding to
 * abstract members. Simple calls forward to the chip's ChipStatus or PIFCommands. The signature is
 * kept as XML settings of the SW_CONFIRMITY_SIGNATURE effect's current state. SetSignature fills
 * its 'settings' register with random GUID bytes, GetGUID reads them back as hex in the same
 * order, and HasFactorySettings compares that hex against the default GUID. SignatureSeal writes a
 * new signature and then sets the SW_SIGNATURE_VALIDITY state.
 */
using System;
using Evvonex.Common;
using Belmerex.Lego2mm2;
using Common.Xml;
using Fusion.Effects;
using System.Xml;
using System.IO;

namespace Fusion
{
    /// <summary>
    /// Summary description for GeneralPurpose.
    /// </summary>
    public abstract class GeneralPurpose : ChipFunctionality, IGeneralPurpose
    {

        #region Private member variable
        const int BRAND_BITS = 5;
        protected string _defaultSettingsGUID;
        protected bool _muted;
        #endregion

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="fusionChip"></param>
        public GeneralPurpose(FusionChip fusionChip)
            : base(fusionChip)
        {
            FunctionID = eCHIP_FUNCTIONALITY.GENERAL_PURPOSE;
            // HasFactorySettings compares the GUID read back from the signature against this hex
            // string, ignoring case.
            _defaultSettingsGUID = "38132565370711dd957b0050c2490048"; // 0x10 bytes
        }
        #endregion

        #region Public methods

        #region Public properties
        /// <summary>
        /// Muted property
        /// </summary>
        public bool Muted
        {
            get { return _muted; }
        }
        #endregion

        /// <summary>
        /// Mute
        /// </summary>
        /// <param name="mut"></param>
        public void Mute(bool mut)
        {
            // The flag is set before DoMute is called, so Muted reports the last request even if
            // DoMute throws.
            _muted = mut;
            DoMute(mut);
        }

        /// <summary>
        /// GetStatus
        /// </summary>
        public string GetStatus()
        {
            // An empty string means the status read succeeded. Any failure returns a message
            // naming the chip side instead of throwing.
            string statusMessage = "";

            // Read chip status via DSPU
            try
            {
                m_fusionChip.ChipStatus.ReadChipStatus();
            }
            catch (Lego2Exception Ex)
            {
                // Lego2Exception is caught first so that its ErrorType can be reported; every
                // other exception falls to the generic message below.
                statusMessage = String.Format("Couldn't read from status from \"{0}\" chip. Lego2mm2 error type \"{1}\"", m_fusionChip.SideText, Ex.ErrorType.ToString());
                return statusMessage;
            }
            catch
            {
                statusMessage = String.Format("Couldn't read from status from \"{0}\" chip", m_fusionChip.SideText);
                return statusMessage;
            }

            return statusMessage;
        }
        /// <summary>
        /// Demonstrate two times the audible indicator
        /// </summary>
        /// <param name="indicator"></param>
        public void DemonstrateAudibleIndicator(eAUDIBLE_INDICATOR indicator)
        {
            m_fusionChip.PIFCommands.DemonstrateAudibleIndicator(indicator);
        }

        /// <summary>
        /// Demonstrate two times the visual indicator (if available)
        /// </summary>
        /// <param name="indicator"></param>
        public void DemonstrateVisualIndicator(eVISUAL_INDICATOR indicator)
        {

            m_fusionChip.PIFCommands.DemonstrateVisualIndicator(indicator);
        }

        /// <summary>
        /// SetSignature, writes the signature object to eeprom.
        /// </summary>
        /// Set a new random 16 byte signature
        public virtual string SetSignature()
        {
            // Reads the XML settings of the signature effect's current state; they are edited in
            // place and stored back under the same state.
            string signature = GetStateSettings(EffectNames.SW_CONFIRMITY_SIGNATURE, GetCurrentEffectState(EffectNames.SW_CONFIRMITY_SIGNATURE));
            XmlDocument document = new XmlDocument();
            document.LoadXml(signature);
            // Guid.ToByteArray yields 16 bytes, and child i of the settings register takes byte i.
            Guid newSignature = Guid.NewGuid();

            string xPath = "//register[@name='settings']";
            System.Xml.XmlNode node = document.SelectSingleNode(xPath);

            string guid = "";

            // If the settings register is missing, the XML is stored back unchanged and an empty
            // string is returned.
            if (node != null)
            {
                // Walks the children from last to first, writes byte i into the first child node
                // of child i, and appends it as two uppercase hex digits. With three children the
                // result is the hex of bytes 2, 1 and 0 in that order. GetGUID uses the same
                // order, so both strings match for one signature.
                for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                {
                    byte b;
                    b = newSignature.ToByteArray()[i];
                    XmlNode n = node.ChildNodes[i];
                    n = n.ChildNodes[0];
                    n.InnerText = b.ToString();
                    guid += b.ToString("X2");
                }
            }

            // The edited document is serialized back to text because SetStateSettings takes the
            // settings as an XML string.
            StringWriter writer = new StringWriter();
            XmlTextWriter textWriter = new XmlTextWriter(writer);
            textWriter.Formatting = System.Xml.Formatting.Indented;
            document.WriteTo(textWriter);
            string resultXmlString = writer.ToString();

            SetStateSettings(EffectNames.SW_CONFIRMITY_SIGNATURE, GetCurrentEffectState(EffectNames.SW_CONFIRMITY_SIGNATURE), resultXmlString);

            return guid;
        }

        /// <summary>
        /// signature 
        /// </summary>
        public virtual void SignatureSeal(bool seal)
        {

            if (seal)
            {
                Log.DetailedFlow("Seal signature {0}_{1}", m_fusionChip.SideText, m_fusionChip.InstanceID.ToString());
            }
            else
            {
                Log.DetailedFlow("Break signature {0}_{1}", m_fusionChip.SideText, m_fusionChip.InstanceID.ToString());
            }


            // A new random signature is written whether sealing or breaking, replacing the
            // previous GUID before the validity state is set.
            SetSignature();

            Fusion.Effects.Effect effect = (GetIEffect(EffectNames.SW_SIGNATURE_VALIDITY)) as Fusion.Effects.Effect;
            Fusion.Effects.EffectState state;
            if (seal)
            {
                state = effect.GetEffectState(Effects.EffectStateNames.FITTING_SOFTWARE_SEALED);
            }
            else
            {
                state = effect.GetEffectState(Effects.EffectStateNames.FITTING_SOFTWARE_BROKEN);
            }
            // The chosen state is applied through the effect itself; only the selected state
            // differs between seal and break.
            state.SetEffectSate();

        }


        /// <summary>
        /// MakeBranding
        /// </summary>
        public void MakeBranding()
        {

            // Branding goes into EepromSimul, not Eeprom, and uses the chip's HIIdentification.
            MakeBranding(m_fusionChip.HIIdentification, m_fusionChip.EepromSimul);

        }

        /// <summary>
        /// ResetStreaming
        /// </summary>
        public void ResetStreaming()
        {
            m_fusionChip.PIFCommands.ResetStreaming();
        }

        /// <summary>
        /// GetGUID
        /// </summary>
        /// 
        public string GetGUID()
        {
            string signature = GetStateSettings(EffectNames.SW_CONFIRMITY_SIGNATURE, GetCurrentEffectState(EffectNames.SW_CONFIRMITY_SIGNATURE));
            return GetGUID(signature);
        }

        /// <summary>
        /// GetGUID
        /// </summary>
        /// 
        public string GetGUID(string xmlString)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlString);

            string xPath = "//register[@name='settings']";
            System.Xml.XmlNode node = document.SelectSingleNode(xPath);

            string guid = "";

            if (node != null)
            {
                // Uses the same last-to-first order as SetSignature. Each child's text is parsed
                // as a short and cast to byte, which in an unchecked context keeps only the low
                // eight bits, so 300 reads as 2C.
                for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                {
                    byte b = (byte)Convert.ToInt16(node.ChildNodes[i].InnerText);
                    guid += b.ToString("X2");
                }
            }

            return guid;
        }

        /// <summary>
        /// HasFactorySettings
        /// </summary>
        /// 
        public virtual bool HasFactorySettings()
        {
            bool result = false;

            string guid = GetGUID();

            // The comparison ignores case because GetGUID emits uppercase hex digits.
            if (guid.ToLowerInvariant() == _defaultSettingsGUID.ToLowerInvariant())
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// PersonalizerLock
        /// </summary>
        /// 
        public virtual void PersonalizerLock(bool locking)
        {
            EffectState state;
            AttributeList aBuffer = new AttributeList();
            aBuffer.Clear();
            // These literals equal EffectNames.PHONE_CLIP_PERSONALIZER_PAIRING and the
            // PERSONALIZER_PAIRING_* values in EffectStateNames. The effect is fetched through the
            // chip's IGeneralPurpose.
            Effect effect = (m_fusionChip.IGeneralPurpose.GetIEffect("PhoneclipPersoanlizerPairing")) as Effect;
            if (locking)
            {
                state = effect.GetEffectState("PhoneclipPersonalizerPairing_ConnectedState");
            }
            else
            {
                state = effect.GetEffectState("PhoneclipPersonalizerPairing_Default");
            }

            // Only a state stored off chip is accepted, and its audible attributes are gathered
            // for EEPROM. Otherwise MiscChipException is raised with
            // RAM_ONLY_CONNECTED_STATE_ERROR.
            if (state.IsOffChip())
            {
                state.AddAudibleAttributesInList(aBuffer, true, eMEMORY_TYPE.EEPROM);
            }
            else
            {
                string ex = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                throw new MiscChipException(ex, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
            }
        }
        /// <summary>
        /// reserved for testing with simulator
        /// </summary>
        /// 
        protected internal virtual void ForceModeChange()
        {
            // The mode number is fixed in code. Because the method is virtual and protected
            // internal, a subclass can replace the whole call.
            m_fusionChip.PIFCommands.ActivateMode(29);
        }
        #endregion

        #region Hide inherited methods
        /// <summary>
        /// DoShortMute
        /// </summary>
        internal abstract void DoShortMute(bool mute);
        /// <summary>
        /// SetFittingMode
        /// </summary>
        public abstract void SetFittingMode(eFITTING_MODE fittingMode);
        /// <summary>
        /// GetFittingMode
        /// </summary>
        public abstract eFITTING_MODE GetFittingMode();
        /// <summary>
        /// GetSimulateDeviceInfo
        /// </summary>
        public abstract void GetSimulateDeviceInfo(ref DeviceInfo deviceInfo);
        /// <summary>
        /// GetSimulateChipID
        /// </summary>
        public abstract void GetSimulateChipID(ref HIIdentification hiIdentification);
        /// <summary>
        /// FreezeGain
        /// </summary>
        public abstract void FreezeGain(bool Freeze);
        /// <summary>
        /// DoMute
        /// </summary>
        public abstract void DoMute(bool mut);
        /// <summary>
        /// MakeBranding
        /// </summary>
        protected internal abstract void MakeBranding(HIIdentification hiIdentification, LogicalEepromLayout layout);
        #endregion

    }
}
