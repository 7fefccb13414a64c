/*
 * Checks the bridge's GC roots, which keep Fusion objects reachable for native callers through
 * handles. Each root is initialised from an object or from another root, read back through a
 * getter and freed. A copy gets its own handle, so freeing its source leaves the copy readable.
 * Every root a test initialises is freed inside the test, before the Instruments fixture is
 * disposed.
 */
using Fusion;
using Xunit;

namespace Evvonex.Tests.Alohacom
{
    /// <summary>The bridge's gcroots hold real Fusion objects for native callers.</summary>
    public unsafe class GcRootTests
    {
        [Fact]
        public void ChipFactoryRootStartsEmptyTakesTheFactoryAndIsFreed()
        {
            var factory = new ChipFactory();
            ChipFactoryRoot root;
            Module1.InitChipFactoryRoot(&root);
            // A freshly initialised factory root holds no object, so its getter gives null until a
            // factory is set.
            Assert.Null(Module1.GetChipFactory(&root));
            Module1.SetChipFactoryRoot(&root, factory);
            Assert.Same(factory, Module1.GetChipFactory(&root));
            Module1.FreeChipFactoryRoot(&root);
            Assert.Equal(0, root.handle);
        }

        [Fact]
        public void DeviceAndChipRootsCopyToIndependentRoots()
        {
            using (var hi = new Evvonex.Tests.Fusion.Instruments())
            {
                ICommunicationDevice device = hi.Device;
                IChip chip = hi.Left;
                CommunicationDeviceRoot deviceRoot, deviceCopy;
                ChipRoot chipRoot, chipCopy;
                Module1.InitCommunicationDeviceRoot(&deviceRoot, device);
                // Passing a root instead of an object makes a copy, and the check below shows it
                // gets a handle of its own.
                Module1.InitCommunicationDeviceRoot(&deviceCopy, &deviceRoot);
                Module1.InitChipRoot(&chipRoot, chip);
                Module1.InitChipRoot(&chipCopy, &chipRoot);
                Assert.NotEqual(deviceRoot.handle, deviceCopy.handle);
                // The originals are freed first, so the reads below show that each copy still
                // resolves to the same object by itself.
                Module1.FreeCommunicationDeviceRoot(&deviceRoot);
                Module1.FreeChipRoot(&chipRoot);
                Assert.Same(device, Module1.GetCommunicationDevice(&deviceCopy));
                Assert.Same(chip, Module1.GetChip(&chipCopy));
                Assert.Same(device, Module1.GetChip(&chipCopy).CommunicationDevice);
                Module1.FreeCommunicationDeviceRoot(&deviceCopy);
                Module1.FreeChipRoot(&chipCopy);
            }
        }

        [Fact]
        public void AutomaticsRootWrittenByOnePieceIsReadByTheOther()
        {
            using (var hi = new Evvonex.Tests.Fusion.Instruments())
            {
                IAutomatics automatics = hi.Left.IAllPrograms.GetIProgram(1).Automatics;
                AutomaticsRoot root, copy;
                // Every bit is set beforehand, so finding the upper 32 bits zero afterwards shows
                // InitGcRoot wrote the whole handle and left no old bits.
                root.handle = (System.IntPtr)(-1);
                Module1.InitGcRoot(&root, automatics);
                Assert.Equal(0L, (long)root.handle >> 32);
                Module1.InitGcRoot(&copy, &root);
                Module1.FreeGcRoot(&root);
                Assert.Same(automatics, Module1.GetTarget(&copy));
                Module1.FreeGcRoot(&copy);
            }
        }
    }
}
