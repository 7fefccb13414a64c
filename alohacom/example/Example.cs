// Part 003 as its native caller uses it, on the device stand-in: a gcroot around a Fusion chip factory, the
// device and a chip made through it, the chip's root copied and the roots freed; the Lego2mm2 controller
// initialised and uninitialised through the bridge; a value type's validity and comparison.
using System;
using System.Collections.Generic;
using alohacom;
using Fusion;

internal static class Example
{
	private static unsafe int Main()
	{
		ChipFactoryRoot factoryRoot;
		Module1.InitChipFactoryRoot(&factoryRoot);
		Module1.SetChipFactoryRoot(&factoryRoot, new ChipFactory());
		IChipFactory factory = Module1.GetChipFactory(&factoryRoot);
		CommunicationDeviceRoot deviceRoot;
		Module1.InitCommunicationDeviceRoot(&deviceRoot, factory.CreateCommunicationDevice());
		ICommunicationDevice device = Module1.GetCommunicationDevice(&deviceRoot);
		device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.LEFT);
		ChipRoot chipRoot, chipCopy;
		Module1.InitChipRoot(&chipRoot, factory.CreateChip(device.GetLeftChipID(), new List<int> { 1 }));
		Module1.InitChipRoot(&chipCopy, &chipRoot);
		Module1.FreeChipRoot(&chipRoot);
		Console.WriteLine("A1: the copied root holds the " + Module1.GetChip(&chipCopy).HIIdentification.TargetName + " chip");
		Module1.FreeChipRoot(&chipCopy);
		device.DisconnectHI();
		Module1.FreeCommunicationDeviceRoot(&deviceRoot);
		Module1.FreeChipFactoryRoot(&factoryRoot);

		bool controller = Module1.InitializeController() && Module1.UninitializeController();
		Console.WriteLine("A2: controller initialised and uninitialised: " + controller);

		ApplyChangesStrategy unset, set;
		Module1.InitStrategy(&unset);
		Module1.InitStrategy(&set, (ApplyChangesStrategy.Id)0);
		bool values = !Module1.IsStrategyValid(&unset) && Module1.IsStrategyValid(&set) && Module1.StrategyLess(&unset, &set);
		Console.WriteLine("A3: an unset strategy is invalid and sorts before a set one: " + values);
		return controller && values ? 0 : 1;
	}
}
