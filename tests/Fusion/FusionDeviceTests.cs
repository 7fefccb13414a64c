using System.Collections.Generic;
using Fusion;
using Xunit;

namespace Evvonex.Tests.Fusion
{
	public class FusionDeviceTests
	{
		[Fact]
		public void Connect_IdentifiesEachSidesChip()
		{
			ICommunicationDevice device = new ChipFactory().CreateCommunicationDevice();
			Assert.Equal(1, device.DetectProgMedium());
			Assert.True(device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.BOTH));
			try
			{
				Assert.Equal("ALOHA23", device.GetLeftChipID().TargetName);
				Assert.Equal("ALOHA04", device.GetRightChipID().TargetName);
			}
			finally { device.DisconnectHI(); }
		}
	}
}
