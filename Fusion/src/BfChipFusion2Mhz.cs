/*
 * Configures a Fusion IIC medium at construction from the pull-up impedances that MediumService
 * reports for USB_HIPRO. The choice sets the pull-up/down impedance on both the high level and the
 * data input of output pins 3 and 4, along with the programming speed.
 */
using System;
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Fusion
{
    class BfChipFusion2Mhz : FusionIIC
    {
        internal BfChipFusion2Mhz()
            : base()
        {
            List<Impedance> pullUpImpedance = MediumService.Instance.SupportedImpedances(ProgrammingMedium.USB_HIPRO);
            // With 12k available, all four settings use 12k at Hipro2MHz; otherwise pin 3 gets
            // 37k, pin 4 gets 35k, and the speed is UsbHipro2MHz.
            if (pullUpImpedance.Contains(Impedance.Ohm_12k))
            {
                this.OutputPin3.HighLevel.PullUpDownImpedance = Impedance.Ohm_12k;
                this.OutputPin3.DataInput.PullUpDownImpedance = Impedance.Ohm_12k;
                this.OutputPin4.HighLevel.PullUpDownImpedance = Impedance.Ohm_12k;
                this.OutputPin4.DataInput.PullUpDownImpedance = Impedance.Ohm_12k;
                HiproProgrammingSpeed = (int)eClockSpeed.Hipro2MHz;
            }
            else
            {
                this.OutputPin3.HighLevel.PullUpDownImpedance = Impedance.Ohm_37k;
                this.OutputPin3.DataInput.PullUpDownImpedance = Impedance.Ohm_37k;
                this.OutputPin4.HighLevel.PullUpDownImpedance = Impedance.Ohm_35k;
                this.OutputPin4.DataInput.PullUpDownImpedance = Impedance.Ohm_35k;
                HiproProgrammingSpeed = (int)eClockSpeed.UsbHipro2MHz;
            }
        }
    }
}
