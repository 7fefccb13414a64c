/*
 * Updates a pairing step page from the base presenter's state information. It sets an instruction
 * label and up to two device pictures, chosen from hint ids in the current information.
 * UpdateControls runs on activation and after every state information change, even if the base
 * handler fails.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
  public class Pairing2PagePresenter : BasePairingPagePresenter
  {
    public ILabel lablStep1;
    public IPicture pbxDevice1;
    public IPicture pbxDevice2;

    protected override void OnActivate()
    {
      base.OnActivate();
      UpdateControls();
    }

    protected override void OnDeactivate()
    {
      base.OnDeactivate();
    }

    protected override internal void UpdateControls()
    {
      // Reset to the first instruction each time; the label changes only when a known hint is
      // found below.
      lablStep1.Token = Tokens.LBL_CONTROLS_PAIRING_INSTR_01;
      if ((base.StateInformation != null )&&( base.StateInformation.InformationIdList != null )&&(base.StateInformation.InformationIdList.Count >= 1))
      {
        // Clearing both names first lets the first matched hint fill pbxDevice1 and any later one
        // fill pbxDevice2. A third match overwrites pbxDevice2.
        pbxDevice1.ImageName = "";
        pbxDevice2.ImageName = "";

        foreach (Token token in base.StateInformation.InformationIdList)
        {
          String imagePath = String.Empty;
          if (token.Id == "ID_EXT_DEVICE_PERSONALIZER_HINT")
          {
            imagePath = "HIs\\RCP_Circled.png";
          }

          if (token.Id == "ID_EXT_DEVICE_PHONECLIP_HINT")
          {
            imagePath = "HIs\\SOUNDGATE_circled.png";
          }
          if (!String.IsNullOrEmpty(imagePath))
          {
            if (string.IsNullOrEmpty(pbxDevice1.ImageName))
            {
              pbxDevice1.ImageName = imagePath;
              pbxDevice1.Visible = true;
            }
            else
            {
              pbxDevice2.ImageName = imagePath;
              pbxDevice2.Visible = true;
            }
            // The label follows StateId, but only when at least one hint matched.
            if (StateId == "ID_EDPC_ST_DETECT_FIRST_TIME")
            {
              lablStep1.Token = Tokens.LBL_CONTROLS_PAIRING_INSTR_02;
            }
            if (StateId == "ID_EDPC_ST_DETECT_SECOND_TIME")
            {
              lablStep1.Token = Tokens.LBL_CONTROLS_PAIRING_INSTR_03;
            }
          }
        }
      }
      UpdateImagePositions();
    }

    private void UpdateImagePositions()
    {
      View.CalculateLayout();
    }

    protected override void OnStateInformationChanged()
    {
      // A failing base handler is logged rather than rethrown, so the controls still update.
      try
      {
        base.OnStateInformationChanged();
      }
      catch (Exception ex)
      {
        Log.Error(ex, "Error handling state information change");
      }
      UpdateControls();
    }
  }
}
