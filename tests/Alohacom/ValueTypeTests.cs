/*
 * Drives the controller's init and uninit through the bridge and checks the value types' validity,
 * ordering and equality. An unset value is invalid and sorts below every set id.
 */
using alohacom;
using Xunit;

namespace Evvonex.Tests.Alohacom
{
    /// <summary>The controller through the bridge, and the bridge's value types.</summary>
    public unsafe class ValueTypeTests
    {
        [Fact]
        public void Lego2mm2ControllerInitialisesAndUninitialisesThroughTheBridge()
        {
            Assert.True(Module1.InitializeController());
            Assert.True(Module1.UninitializeController());
        }

        [Fact]
        public void UnsetConnectionStatusIsInvalidAndSortsFirst()
        {
            var unset = new ConnectionStatus();
            ConnectionStatus connected = ConnectionStatus.Id.CONNECTED;
            Assert.False(unset.isValid());
            Assert.True(connected.isValid());
            // An Id is compared with a ConnectionStatus directly, and the unset value sorts below
            // NOT_CONNECTED.
            Assert.True(unset < ConnectionStatus.Id.NOT_CONNECTED);
            Assert.True(connected > ConnectionStatus.Id.NOT_CONNECTED);
            // The == operator counts an unset value as equal to null, while Equals(null) is false,
            // so the two checks must not be swapped.
            Assert.True(null == unset);
            Assert.False(unset.Equals(null));
        }

        [Fact]
        public void ConnectionTypeOrdersByIdAndChangesWithSetId()
        {
            var type = new ConnectionType();
            Assert.True(type < ConnectionType.Id.LOCALHOST);
            // setId changes the id in place, and the comparisons after it follow the new id.
            type.setId(ConnectionType.Id.HARDWIRE);
            Assert.True(type == ConnectionType.Id.HARDWIRE);
            Assert.True(type > ConnectionType.Id.LOCALHOST);
        }

        [Fact]
        public void NativeStrategyIsUnsetUntilGivenAnIdAndSortsFirst()
        {
            ApplyChangesStrategy unset, set;
            Module1.InitStrategy(&unset);
            // Id 0 is given by cast; the test needs only that it is a set id, not what it names.
            Module1.InitStrategy(&set, (ApplyChangesStrategy.Id)0);
            Assert.False(Module1.IsStrategyValid(&unset));
            Assert.True(Module1.IsStrategyValid(&set));
            Assert.True(Module1.StrategyLess(&unset, &set));
            Assert.False(Module1.StrategyEquals(&unset, &set));
        }
    }
}
