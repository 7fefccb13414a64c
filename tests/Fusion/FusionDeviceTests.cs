using System;
using System.Collections.Generic;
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
	}
}
