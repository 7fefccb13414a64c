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
	public sealed class Instruments : IDisposable
	{
		public readonly ICommunicationDevice Device = new ChipFactory().CreateCommunicationDevice();
		public readonly IChip Left, Right;

		public Instruments()
		{
			Device.DetectProgMedium();
			Device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.BOTH);
			Left = Create(Device.GetLeftChipID());
			Right = Create(Device.GetRightChipID());
		}

		IChip Create(HIIdentification id)
		{
			IChip chip = new ChipFactory().CreateChip(id, new List<int> { 1, 2, 3 });
			chip.CommunicationDevice = Device;
			chip.ReadEeprom();
			return chip;
		}

		public void Dispose() => Device.DisconnectHI();
	}

	public class FusionDeviceTests
	{
		[Fact]
		public void F1_DeviceIsFound_BothSidesConnectAndDisconnect()
		{
			ICommunicationDevice device = new ChipFactory().CreateCommunicationDevice();
			Assert.Equal(1, device.DetectProgMedium());
			Assert.Equal(ePRG_MEDIUM.HIPRO, device.GetProgMediumInfo(0).MediumType);
			Assert.True(device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.BOTH));
			Assert.Equal(eCONNECTION_STATUS.BOTH_CONNECTED, device.ConnectionStatus);
			device.DisconnectHI();
			Assert.Equal(eCONNECTION_STATUS.NOT_CONECTED, device.ConnectionStatus);
		}

		[Fact]
		public void F3_EachSidesChipIsIdentifiedAndMade()
		{
			using (var hi = new Instruments())
			{
				Assert.Equal("ALOHA23", hi.Left.HIIdentification.TargetName);
				Assert.IsType<Aloha23Chip>(hi.Left);
				Assert.IsType<Aloha04Chip>(hi.Right);
				Assert.True(hi.Right.IsConnected());
			}
		}
	
		const string VcRange = "software_audiology/windowmiscellaneous/vcrange";
		static string VcRangeXml(int value) => "<memory_settings><region name=\"software_audiology\"><window name=\"miscellaneous\"><register name=\"vcrange\">" + value + "</register></window></region></memory_settings>";
		const string Mute = "software_fixed/windowmcx_fixed_mmi/button_mute_activated";
		static string MuteXml(int value) => "<memory_settings><region name=\"software_fixed\"><window name=\"mcx_fixed_mmi\"><register name=\"button_mute_activated\">" + value + "</register></window></region></memory_settings>";

		[Fact]
		public void F4_EepromWriteIsReadBack_RamWriteShows_OriginalSettingsRestore()
		{
			using (var hi = new Instruments())
			{
				hi.Left.IChipSettings.SetXMLSettings(VcRangeXml(7), eMEMORY_TYPE.EEPROM);
				hi.Left.WriteEeprom();
				hi.Left.ApplyAsOriginalSettings();
				hi.Left.IChipSettings.SetXMLSettings(MuteXml(1), eMEMORY_TYPE.RAM);
				((FusionChip)hi.Left).WriteRam();
				((FusionChip)hi.Left).ReadRam();
				Assert.Contains(">1<", hi.Left.IChipSettings.GetXMLSettings(Mute, eMEMORY_TYPE.RAM));
			}
			using (var hi = new Instruments())
			{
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
			}
		}

		[Fact]
		public void F11_RecordedDataIsCleared()
		{
			using (var hi = new Instruments())
			{
				hi.Left.IDataRecording.ClearAllRecordedData(true);
				hi.Right.IDataRecording.ClearAllRecordedData(true);
			}
		}

		[Fact]
		public void F12_SnapshotCopiedBackRestoresTheLayout()
		{
			using (var hi = new Instruments())
			{
				hi.Right.IChipSettings.SetXMLSettings(VcRangeXml(5), eMEMORY_TYPE.EEPROM);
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
				hi.Right.IChipSettings.SaveSettings(file, true);
				hi.Right.IChipSettings.SetXMLSettings(VcRangeXml(8), eMEMORY_TYPE.EEPROM);
				hi.Right.IChipSettings.LoadSettings(file, eDATA_SOURCE.FULLPATH_FILE);
				Assert.Contains(">4<", hi.Right.IChipSettings.GetXMLSettings(VcRange, eMEMORY_TYPE.EEPROM));
			}
			System.IO.File.Delete(file);
		}

		[Fact]
		public void F15_ControllerInitialisesAndUninitialises()
		{
			Assert.True(Lego2mm2Controller.Initialize());
			Assert.True(Lego2mm2Controller.Uninitialize());
		}
	}
}
