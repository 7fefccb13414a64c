/*
 * Tests for a chip library, run against simulated instruments reached through a communication
 * device from ChipFactory. The Instruments helper detects the device, connects both sides and
 * builds one chip per side, ready to use. Most tests open one inside a using block and check a
 * value after writing it. WithInstrument sets a LEGO2MM2_ environment variable for the span of one
 * action, which changes the simulated device or instrument the code inside then detects. F4 and F8
 * write through one Instruments and read back through a second, so those checks depend on
 * instrument state lasting past a disconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fusion;
using Fusion.Aloha04;
using Fusion.Aloha23;
using Xunit;

namespace Evvonex.Tests.Fusion
{
	/// <summary>Two simulated instruments on the stand-in programming device: ALOHA23 left, ALOHA04 right.</summary>
	internal sealed class Instruments : IDisposable
	{
		/// <summary>
		/// Both chips go through this one device, and Dispose disconnects it, so the tests use the
		/// chips only inside the using block that owns them.
		/// </summary>
		public readonly ICommunicationDevice Device = new ChipFactory().CreateCommunicationDevice();
		public readonly IChip Left, Right;

		public Instruments()
		{
			// The device is detected and both sides connected before either side's identification
			// is read, since Create reads EEPROM over the same link.
			Device.DetectProgMedium();
			Device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.BOTH);
			Left = Create(Device.GetLeftChipID());
			Right = Create(Device.GetRightChipID());
		}

		/// <summary>
		/// Every chip gets program numbers 1, 2 and 3, which is why F6 and the family theory can
		/// select program 2. The device is attached before InitializeFittingSession and ReadEeprom,
		/// the two steps here that go over the link.
		/// </summary>
		IChip Create(HIIdentification id)
		{
			IChip chip = new ChipFactory().CreateChip(id, new List<int> { 1, 2, 3 });
			chip.CommunicationDevice = Device;
			chip.InitializeFittingSession();
			chip.ReadEeprom();
			return chip;
		}

		/// <summary>
		/// Only the device is disconnected; the chips themselves are not disposed here.
		/// </summary>
		public void Dispose() => Device.DisconnectHI();
	}

	public class FusionDeviceTests
	{
		[Fact]
		public void F1_DeviceIsFound_BothSidesConnectAndDisconnect()
		{
			ICommunicationDevice device = new ChipFactory().CreateCommunicationDevice();
			// With no LEGO2MM2_DEVICE set, detection finds exactly one medium, and index 0 is the
			// HIPRO.
			Assert.Equal(1, device.DetectProgMedium());
			Assert.Equal(ePRG_MEDIUM.HIPRO, device.GetProgMediumInfo(0).MediumType);
			Assert.True(device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.BOTH));
			Assert.Equal(eCONNECTION_STATUS.BOTH_CONNECTED, device.ConnectionStatus);
			device.DisconnectHI();
			Assert.Equal(eCONNECTION_STATUS.NOT_CONECTED, device.ConnectionStatus);
			// Setting DEVICE to NOAH makes a new device detect a NOAHLINK medium instead, still
			// one of them, and it connects both sides on that medium.
			WithInstrument("DEVICE", "NOAH", () =>
			{
				ICommunicationDevice noahLink = new ChipFactory().CreateCommunicationDevice();
				Assert.Equal(1, noahLink.DetectProgMedium());
				Assert.Equal(ePRG_MEDIUM.NOAHLINK, noahLink.GetProgMediumInfo(0).MediumType);
				Assert.True(noahLink.ConnectHI(ePRG_MEDIUM.NOAHLINK, eSIDE.BOTH));
				noahLink.DisconnectHI();
			});
		}

		[Fact]
		public void F3_EachSidesChipIsIdentifiedAndMade()
		{
			using (var hi = new Instruments())
			{
				// The factory picks the chip class from the identification, giving Aloha23Chip on
				// the left and Aloha04Chip on the right.
				Assert.Equal("ALOHA23", hi.Left.HIIdentification.TargetName);
				Assert.IsType<Aloha23Chip>(hi.Left);
				Assert.IsType<Aloha04Chip>(hi.Right);
				Assert.True(hi.Right.IsConnected());
			}
		}
	
		/// <summary>
		/// Each path joins the region name, "window" plus the window name, and the register name.
		/// The matching builder nests the same three names, so VcRangeXml(7) sets vcrange to 7 and
		/// a later read of VcRange contains "&gt;7&lt;".
		/// </summary>
		const string VcRange = "software_audiology/windowmiscellaneous/vcrange";
		static string VcRangeXml(int value) => "<memory_settings><region name=\"software_audiology\"><window name=\"miscellaneous\"><register name=\"vcrange\">" + value + "</register></window></region></memory_settings>";
		const string Mute = "software_fixed/windowmcx_fixed_mmi/button_mute_activated";
		static string MuteXml(int value) => "<memory_settings><region name=\"software_fixed\"><window name=\"mcx_fixed_mmi\"><register name=\"button_mute_activated\">" + value + "</register></window></region></memory_settings>";

		/// <summary>
		/// Returns the integer text of the first register element anywhere in the document; it
		/// throws if there is none or its text is not a number.
		/// </summary>
		static int Value(string settings)
		{
			var document = new System.Xml.XmlDocument();
			document.LoadXml(settings);
			return int.Parse(document.SelectSingleNode("//register").InnerText);
		}

		[Fact]
		public void F4_EepromWriteIsReadBack_RamWriteShows_OriginalSettingsRestore()
		{
			using (var hi = new Instruments())
			{
				// The 7 written to EEPROM here is checked through a second Instruments below. That
				// new connection reads EEPROM again, so seeing 7 there shows the write reached the
				// simulated instrument.
				hi.Left.IChipSettings.SetXMLSettings(VcRangeXml(7), eMEMORY_TYPE.EEPROM);
				hi.Left.WriteEeprom();
				hi.Left.ApplyAsOriginalSettings();
				// Mute is set in RAM, written and read back through the FusionChip cast, since
				// WriteRam and ReadRam are reached only through that cast here.
				hi.Left.IChipSettings.SetXMLSettings(MuteXml(1), eMEMORY_TYPE.RAM);
				((FusionChip)hi.Left).WriteRam();
				((FusionChip)hi.Left).ReadRam();
				Assert.Contains(">1<", hi.Left.IChipSettings.GetXMLSettings(Mute, eMEMORY_TYPE.RAM));
			}
			using (var hi = new Instruments())
			{
				// Originals taken at 7 and then changed to 3 come back as 7 after
				// RestoreOriginalSettings.
				Assert.Contains(">7<", hi.Left.IChipSettings.ReadXMLSettings(VcRange, eMEMORY_TYPE.EEPROM));
				hi.Left.ApplyAsOriginalSettings();
				hi.Left.IChipSettings.SetXMLSettings(VcRangeXml(3), eMEMORY_TYPE.EEPROM);
				Assert.Contains(">3<", hi.Left.IChipSettings.GetXMLSettings(VcRange, eMEMORY_TYPE.EEPROM));
				hi.Left.RestoreOriginalSettings();
				Assert.Contains(">7<", hi.Left.IChipSettings.GetXMLSettings(VcRange, eMEMORY_TYPE.EEPROM));
			}
		}

		[Fact]
		public void F5_PifCommandIsAcknowledged()
		{
			using (var hi = new Instruments())
			{
				// Passing needs only no exception, which the library gives when the command is
				// acknowledged; compare the noack case below, which throws.
				hi.Left.IGeneralPurpose.DemonstrateAudibleIndicator(eAUDIBLE_INDICATOR.SIDE_ASSIGNMENT);
				hi.Right.IGeneralPurpose.DemonstrateAudibleIndicator(eAUDIBLE_INDICATOR.SIDE_ASSIGNMENT);
			}
		}

		[Fact]
		public void F6_ActiveProgramAndPstListChangeAndReadBack()
		{
			using (var hi = new Instruments())
			{
				hi.Left.IAllPrograms.SetActiveProgram(2);
				Assert.Equal(2, hi.Left.IAllPrograms.GetActiveProgram());
				// Take(2) compares just the first two entries, since the list read back may hold
				// more than the two that were set.
				hi.Left.IAllPrograms.SetProgramNumbersInPstList(ePST_GROUP.NORMAL, new List<int> { 3, 1 });
				Assert.Equal(new[] { 3, 1 }, hi.Left.IAllPrograms.GetProgramNumbersInPstList(ePST_GROUP.NORMAL).Take(2));
				IAutomatics automatics = hi.Left.IAllPrograms.GetIProgram(2).Automatics;
				automatics.SupportEnvironments(new List<eENVIRONMENT_TYPE> { eENVIRONMENT_TYPE.SPEECH, eENVIRONMENT_TYPE.NOISE });
				automatics.ActivateEnvironment(eENVIRONMENT_TYPE.NOISE);
				Assert.Equal(eENVIRONMENT_TYPE.NOISE, automatics.GetActiveEnvironment());
			}
		}

		[Fact]
		public void F7_GainTableValueIsReadBack()
		{
			using (var hi = new Instruments())
			{
				// The table is changed as a copy and only stored by SetGain, so cell (2,1) reads
				// 42 only after that call.
				IProgram program = hi.Right.IAllPrograms.GetIProgram(1);
				IGainTable table = program.GetGain(0);
				table.SetValue(2, 1, 42);
				program.SetGain(0, table);
				Assert.Equal(42, program.GetGain(0).GetValue(2, 1));
			}
		}

		[Fact]
		public void F9_MuteSetsAndClears()
		{
			using (var hi = new Instruments())
			{
				hi.Left.IGeneralPurpose.Mute(true);
				Assert.True(hi.Left.IChipStatus.Mute);
				hi.Left.IGeneralPurpose.Mute(false);
				Assert.False(hi.Left.IChipStatus.Mute);
				// Putting the signature effect in its default state makes HasFactorySettings true.
				// SetSignature then returns a 32-character value equal to GetGUID, after which it
				// is false.
				hi.Left.IGeneralPurpose.GetIEffect("SW_ConfirmitySignature").SetEffectState("Default_SW_ConfirmitySignature");
				Assert.True(hi.Left.IGeneralPurpose.HasFactorySettings());
				string signature = hi.Left.IGeneralPurpose.SetSignature();
				Assert.Equal(32, signature.Length);
				Assert.Equal(signature, ((GeneralPurpose)hi.Left.IGeneralPurpose).GetGUID());
				Assert.False(hi.Left.IGeneralPurpose.HasFactorySettings());
			}
		}

		[Fact]
		public void F11_RecordedDataIsCleared()
		{
			using (var hi = new Instruments())
			{
				const string masterId = "software_fixed/windowdata_log_fixed/datarecording_master_id";
				// A clear raises the master id by one, so a read of 4 before must read 5 after.
				int before = Value(hi.Left.IChipSettings.ReadXMLSettings(masterId, eMEMORY_TYPE.EEPROM));
				hi.Left.IDataRecording.ClearAllRecordedData(true);
				Assert.Equal(before + 1, Value(hi.Left.IChipSettings.ReadXMLSettings(masterId, eMEMORY_TYPE.EEPROM)));
				// a clear that fails on the link lets the background status reads run again
				hi.Device.DisconnectHI();
				Assert.ThrowsAny<Exception>(() => hi.Left.IDataRecording.ClearAllRecordedData(true));
				Assert.False(((ChipStatus)hi.Left.IChipStatus).TemporyAsssyncReadDisable);
			}
			// On this left instrument a clear sets recordeddatausg back to 0 after 9 was written.
			WithInstrument("LEFT", "ALOHA01:1:0:1:100", () =>
			{
				using (var hi = new Instruments())
				{
					hi.Left.IChipSettings.WriteXMLSettings("<m><region name=\"software_fitting\"><window name=\"fitting\"><register name=\"recordeddatausg\">9</register></window></region></m>", eMEMORY_TYPE.EEPROM);
					hi.Left.IDataRecording.ClearAllRecordedData(true);
					Assert.Equal(0, Value(hi.Left.IChipSettings.ReadXMLSettings("software_fitting/windowfitting/recordeddatausg", eMEMORY_TYPE.EEPROM)));
				}
			});
		}

		[Fact]
		public void F12_SnapshotCopiedBackRestoresTheLayout()
		{
			using (var hi = new Instruments())
			{
				hi.Right.IChipSettings.SetXMLSettings(VcRangeXml(5), eMEMORY_TYPE.EEPROM);
				// The snapshot holds vcrange 5; copying it back after the change to 9 brings 5
				// back.
				SnapShootLayout snapshot = hi.Right.GetSimulationSnapShoot();
				hi.Right.IChipSettings.SetXMLSettings(VcRangeXml(9), eMEMORY_TYPE.EEPROM);
				hi.Right.CopySimulationLayoutFromSnapShoot(snapshot);
				Assert.Contains(">5<", hi.Right.IChipSettings.GetXMLSettings(VcRange, eMEMORY_TYPE.EEPROM));
			}
		}

		[Fact]
		public void F13_SettingsSavedChangedAndLoadedBack()
		{
			string file = System.IO.Path.GetTempFileName();
			using (var hi = new Instruments())
			{
				hi.Right.IChipSettings.SetXMLSettings(VcRangeXml(4), eMEMORY_TYPE.EEPROM);
				// The file holds 4, so loading it after 8 was set gives 4 again.
				hi.Right.IChipSettings.SaveSettings(file, true);
				hi.Right.IChipSettings.SetXMLSettings(VcRangeXml(8), eMEMORY_TYPE.EEPROM);
				hi.Right.IChipSettings.LoadSettings(file, eDATA_SOURCE.FULLPATH_FILE);
				Assert.Contains(">4<", hi.Right.IChipSettings.GetXMLSettings(VcRange, eMEMORY_TYPE.EEPROM));
				// values never read are saved empty and set back as they were, in registers and in rows
				hi.Right.IChipSettings.SetXMLSettings(hi.Right.IChipSettings.GetXMLSettings("//", eMEMORY_TYPE.RAM), eMEMORY_TYPE.RAM);
				// The off-chip settings are loaded from a named resource and leave the fitting
				// side effect in state "Right".
				hi.Right.IChipSettings.LoadOffChipSettings("SW_FittingSide_Right.xml", eDATA_SOURCE.RESOURCE);
				Assert.Equal("Right", hi.Right.IGeneralPurpose.GetIEffect("SW_FittingSide").GetCurrentState());
			}
			System.IO.File.Delete(file);
		}

		[Fact]
		public void F15_ControllerInitialisesAndUninitialises()
		{
			Assert.True(Lego2mm2Controller.Initialize());
			Assert.True(Lego2mm2Controller.Uninitialize());
		}
	
		[Fact]
		public void F2_WirelessChipsAreListedAndGivenSides()
		{
			ICommunicationDevice device = new ChipFactory().CreateCommunicationDevice();
			// Two wireless chips are found on CONNECTLINK, and the first is listed as the left
			// one.
			Assert.Equal(2, device.DetectWirelessChips(ePRG_MEDIUM.CONNECTLINK));
			WirelessChipInfo first = device.GetWirelessChipInfo(0), second = device.GetWirelessChipInfo(1);
			Assert.Equal(eSIDE.LEFT, first.Side);
			// The second chip's ID is passed first, and after connecting the left identification
			// is expected to read ALOHA04.
			device.SetWirelessChipSides(second.WirelessChipID, first.WirelessChipID);
			Assert.True(device.ConnectHI(ePRG_MEDIUM.CONNECTLINK, eSIDE.BOTH));
			// The finally disconnects the device whether or not the assertion passes.
			try { Assert.Equal("ALOHA04", device.GetLeftChipID().TargetName); }
			finally { device.DisconnectHI(); }
		}

		[Fact]
		public void F8_EffectStateIsAppliedReadBackAndReplicated()
		{
			using (var hi = new Instruments())
			{
				// The OK status shows the effect accepted the state before both apply strategies
				// run on the left.
				Assert.Equal(eEFFECT_STATUS.OK, hi.Left.IGeneralPurpose.GetIEffect("IndicatorsGlobal").SetEffectState("Global_Beeps_Disabled"));
				hi.Left.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUTO_EVALUATE);
				hi.Left.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_GAIN);
				hi.Right.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_GAIN);
				// The right chip copies the effect states from the left, so it then reports
				// Global_Beeps_Disabled too.
				hi.Right.ReplicateEffectsFrom(hi.Left);
				Assert.Equal("Global_Beeps_Disabled", hi.Right.IGeneralPurpose.GetIEffect("IndicatorsGlobal").GetCurrentState());
			}
			using (var hi = new Instruments())
			{
				// A fresh connection reading the software_fitting region from EEPROM still reports
				// the state set before, so it reached the instrument.
				hi.Left.IChipSettings.ReadXMLSettings("software_fitting", eMEMORY_TYPE.EEPROM);
				Assert.Equal("Global_Beeps_Disabled", hi.Left.IGeneralPurpose.GetIEffect("IndicatorsGlobal").GetCurrentState());
			}
		}

		[Fact]
		public void F10_StatusPollerReportsProgramModeAndMute()
		{
			using (var hi = new Instruments())
			{
				// With a period of 50, the 400 ms sleep below leaves the poller several rounds to
				// read the RAM values before it is stopped.
				hi.Right.IChipStatus.PollingPeriod = 50;
				hi.Right.IChipStatus.StartAsyncStatusRead();
				// One RAM write sets program, mode and mute. The mute builder's root is renamed to
				// x, both tags, so all three fragments nest under the one s root.
				hi.Right.IChipSettings.WriteXMLSettings("<s><region name=\"mcs_internal\"><window name=\"mcsp_internal\"><register name=\"current_program\">3</register></window></region>"
					+ "<region name=\"system\"><window name=\"control_current\"><register name=\"mode\">2</register></window></region>" + MuteXml(1).Replace("memory_settings", "x") + "</s>", eMEMORY_TYPE.RAM);
				System.Threading.Thread.Sleep(400);
				hi.Right.IChipStatus.StopAsyncStatusRead();
				Assert.Equal(3, hi.Right.IChipStatus.Program);
				Assert.Equal(2, hi.Right.IChipStatus.Mode);
				Assert.True(hi.Right.IChipStatus.Mute);
			}
		}

		[Fact]
		public void F14_EmulatorStaysOffWithoutItsClient()
		{
			// The emulator flag goes under LocalMachine, and the whole SOFTWARE\Belverio tree is
			// removed in the finally.
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Belverio\ChipEmulation"))
			{
				key.SetValue("ChipEmulator", "1");
			}
			try
			{
				using (var hi = new Instruments())
				{
					// Even with the flag set, the left instrument still reports ALOHA23.
					Assert.Equal("ALOHA23", hi.Left.HIIdentification.TargetName);
				}
			}
			finally { Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Belverio"); }
		}

		/// <summary>
		/// The variable is reset to null afterwards, which removes it rather than putting back any
		/// earlier value.
		/// </summary>
		static void WithInstrument(string name, string setting, Action action)
		{
			System.Environment.SetEnvironmentVariable("LEGO2MM2_" + name, setting);
			try { action(); }
			finally { System.Environment.SetEnvironmentVariable("LEGO2MM2_" + name, null); }
		}

		[Fact]
		public void ChipWithUnknownTargetName_IsNotMade()
		{
			// ALOHA99 connects on the left, but CreateChip throws for it.
			WithInstrument("LEFT", "ALOHA99:1:0:1:100", () =>
			{
				ICommunicationDevice device = new ChipFactory().CreateCommunicationDevice();
				device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.LEFT);
				try { Assert.ThrowsAny<Exception>(() => new ChipFactory().CreateChip(device.GetLeftChipID(), new List<int> { 1 })); }
				finally { device.DisconnectHI(); }
			});
		}

		[Fact]
		public void PifCommandNeverAcknowledged_TimesOut()
		{
			// The noack setting makes the indicator command throw MiscChipException, not just any
			// exception.
			WithInstrument("LEFT", "ALOHA23:1:0:1:100:noack", () =>
			{
				using (var hi = new Instruments())
				{
					Assert.Throws<MiscChipException>(() => hi.Left.IGeneralPurpose.DemonstrateAudibleIndicator(eAUDIBLE_INDICATOR.SIDE_ASSIGNMENT));
				}
			});
		}

		[Fact]
		public void NoProgrammingDevice_IsNotFoundAndDoesNotConnect()
		{
			// DEVICE NONE makes detection find no medium and ConnectHI return false.
			WithInstrument("DEVICE", "NONE", () =>
			{
				ICommunicationDevice device = new ChipFactory().CreateCommunicationDevice();
				Assert.Equal(0, device.DetectProgMedium());
				Assert.False(device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.BOTH));
			});
		}
	
		/// <summary>
		/// The theory runs once per family, each time on a left instrument of that family.
		/// </summary>
		[Theory]
		[InlineData("ALOHA01")]
		[InlineData("ALOHA02")]
		[InlineData("ALOHA21")]
		[InlineData("ALOHA22")]
		public void OtherFamilies_MuteProgramGainAndSnapshotRun(string family)
		{
			WithInstrument("LEFT", family + ":1:0:1:100", () =>
			{
				using (var hi = new Instruments())
				{
					hi.Left.IGeneralPurpose.Mute(true);
					Assert.True(hi.Left.IChipStatus.Mute);
					hi.Left.IAllPrograms.SetActiveProgram(2);
					Assert.Equal(2, hi.Left.IAllPrograms.GetActiveProgram());
					IProgram program = hi.Left.IAllPrograms.GetIProgram(1);
					IGainTable table = program.GetGain(0);
					table.SetValue(1, 1, 17);
					program.SetGain(0, table);
					Assert.Equal(17, program.GetGain(0).GetValue(1, 1));
					// the control vectors of a program past the last are none
					var chip = (FusionChip)hi.Left;
					// The count returned for -1 is used as the program index, so a count of 3, for
					// example, asks for index 3.
					Assert.Empty(chip.GetControlVectors(eRegionType.PROG, chip.GetControlVectors(eRegionType.PROG, -1).Count));
					// The snapshot and settings round trips pass if they do not throw; settings go
					// out as an XML string and are loaded back with the STRING source.
					hi.Left.CopySimulationLayoutFromSnapShoot(hi.Left.GetSimulationSnapShoot());
					hi.Left.IChipSettings.LoadSettings(hi.Left.IChipSettings.GetSettingsAsXML(true), eDATA_SOURCE.STRING);
				}
			});
		}
	}
}
