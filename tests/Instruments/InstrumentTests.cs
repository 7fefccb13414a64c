/*
 * Runs the fitting workflow end to end through the facade session on simulated instruments and
 * checks the outcome in the chips' memory. Detect creates and saves a new client, then starts
 * detection and its flow controller, which most tests need before StartFitting. ReadChip opens a
 * separate device connection and reads a chip back, so writes made through the session are checked
 * on their own. Pair runs a pairing flow to its end and records the states it passes. Several
 * tests set an instrument environment variable to make a side absent and always clear it in
 * finally before a retry or further checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Tests.Facade;
using Fusion;
using Xunit;

namespace Evvonex.Tests.Instruments
{
	/// <summary>the instruments through the facade session, the business-layer stand-in and Fusion, on the simulated device.</summary>
	public class InstrumentTests : IDisposable
	{
		private readonly FacadeTestData _data = new FacadeTestData();
		private readonly ISession _session = FacadeV01.CreateSession();

		public void Dispose()
		{
			_session.Dispose();
			_data.Dispose();
		}

		/// <summary>
		/// A new client is created and saved before detection starts. The flow controller is
		/// created here so that Found can read the per-side results.
		/// </summary>
		private IDetectionData Detect()
		{
			_session.OfficeSessionManager.NewClient();
			_session.OfficeSessionManager.SaveClient();
			var detection = _session.Detection.Data;
			Assert.True(detection.Start(ProgrammingChannel.Undefined));
			detection.CreateFlowController();
			return detection;
		}

		/// <summary>
		/// Reads the side information from the detection flow controller, which Detect must have
		/// created first.
		/// </summary>
		private static IDetectionFlowSideInformation Found(IDetectionData detection, Side side) => detection.FlowController.GetDisposableStateSideInformation(side);

		/// <summary>The chip Fusion reads from the instrument on a side (with the programs' gains), through its own connection.</summary>
		internal static IChip ReadChip(Side side)
		{
			// A new device is detected and connected on both sides, apart from the session's own
			// connection, and a chip is made for the requested side only.
			ICommunicationDevice device = new ChipFactory().CreateCommunicationDevice();
			device.DetectProgMedium();
			device.ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.BOTH);
			IChip chip = new ChipFactory().CreateChip(side == Side.Left ? device.GetLeftChipID() : device.GetRightChipID(), new List<int> { 1 });
			chip.CommunicationDevice = device;
			chip.ReadEeprom();
			// Reading the gain_prog region from EEPROM loads the program gains that the tests
			// compare.
			chip.IChipSettings.ReadXMLSettings("gain_prog", eMEMORY_TYPE.EEPROM);
			return chip;
		}

		[Fact]
		public void G5_Detection_FindsBothSimulatedInstruments_IdentifiedByTheirChipFamilies()
		{
			var detection = Detect();

			Assert.Equal(Sides.Both, detection.AvailableSides);
			Assert.Equal("Pharos_RIC", Found(detection, Side.Left).HINameId);   // ALOHA23, HI number 100
			Assert.Equal("Pharos_BTE", Found(detection, Side.Right).HINameId);  // ALOHA04, HI number 200
			Assert.Equal("PHAROS", Found(detection, Side.Right).HIFamilyId);
		}

		[Fact]
		public void G4_GroupDetection_FindsThePharosGroup_AndItsFittingModule()
		{
			var navigator = _session.FittingModuleNavigator;
			// StartDetection must succeed before the navigator is asked for the group detected on
			// each side.
			Assert.True(navigator.StartDetection());

			Assert.Equal(FittingModule.Prefitting, navigator.GetDisposableDetectedGroup(Side.Left).FittingModule);
			Assert.Equal("PHAROS", navigator.GetDisposableDetectedGroup(Side.Right).Group.Id);
			navigator.Initialize();
			// The module to start is read only after Initialize.
			Assert.Equal(FittingModule.Prefitting, navigator.GetEvaluatedModuleToStart());
		}

		[Fact]
		public void G5_PasswordMadeAtTheEndOfTheSession_LocksTheInstrumentsUntilItIsGiven()
		{
			Detect();
			_session.Data.StartFitting();
			_session.Data.StartSaveFlow();
			// Saving with a password set, the same password given as both arguments, locks both
			// instruments.
			_session.Data.SetPassword("2468", "2468");

			var detection = _session.Detection.Data;
			// Detecting again shows each side locked until the matching password is set as
			// PasswordToCheck.
			detection.Start(ProgrammingChannel.Undefined);
			detection.CreateFlowController();
			foreach (Side side in Sides.Both)
			{
				Assert.Equal(LockState.Locked, Found(detection, side).LockState);
				Found(detection, side).PasswordToCheck = "2468";
				Assert.Equal(LockState.Unlocked, Found(detection, side).LockState);
			}
			// Empty strings for both arguments clear the password again.
			_session.Data.SetPassword("", "");
		}

		[Fact]
		public void G6_InstrumentsChosenInTheSelection_BecomeTheSessions()
		{
			_session.OfficeSessionManager.NewClient();
			_session.OfficeSessionManager.SaveClient();
			var selection = _session.Selection.Data;
			selection.PresetFamily("Flex");
			Assert.Equal(1 + 3, selection.HearingInstruments.Count);   // "no instrument" and the family's three

			// Index 1 is chosen on both sides. Applying the selection then makes both sides
			// available while none is connected.
			Assert.True(selection.SetHIIndex(Side.Left, 1));
			Assert.True(selection.SetHIIndex(Side.Right, 1));
			Assert.True(selection.ApplySelection());

			Assert.Equal(Sides.Both, _session.AvailableSides);
			Assert.Equal(Sides.None, _session.ConnectedSides);
			Assert.True(_session.Data.StartFitting());
		}

		[Fact]
		public void G13_AcousticOptionChosen_IsKeptBesideTheRecommendation()
		{
			Detect();
			_session.Data.StartFitting();
			var acoustics = _session[Side.Left].Acoustics.Data;
			Assert.Equal(1, acoustics.GetStateIndex("Vent"));   // recommended: small

			// The chosen index 3 is stored apart from the recommended one, which stays 1.
			Assert.True(acoustics.SetStateIndex("Vent", 3));

			Assert.Equal(3, _session[Side.Left].Acoustics.Data.GetStateIndex("Vent"));
			Assert.Equal(1, acoustics.GetRecommendedStateIndex("Vent"));
		}

		[Fact]
		public void G15_G30_TuningChangeSavedToTheInstruments_IsInTheChipsMemory()
		{
			Detect();
			Assert.True(_session.Data.StartFitting());
			// Read over a separate connection before tuning; ReadChip reads EEPROM, so the later
			// read sees only what the save flow wrote.
			int before = ReadChip(Side.Left).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(2, 0);

			var soft = _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"].Data;
			soft.Increase();
			soft.Increase();
			// ShallSaveToHIs is set before the save flow, so two soft sounds steps raise the
			// stored gain at indices 2, 0 by 2.
			_session.Data.ShallSaveToHIs = true;
			_session.Data.StartSaveFlow();

			Assert.Equal(before + 2, ReadChip(Side.Left).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(2, 0));
		}

		[Fact]
		public void G30_RestoringTheInstruments_WritesBackWhatTheyHeldAtConnect()
		{
			Detect();
			_session.Data.StartFitting();
			// The value read right after StartFitting is the one the restore flow writes back,
			// even though a raised value was saved in between.
			int atConnect = ReadChip(Side.Right).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(5, 3);
			_session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Right]["LoudSounds"].Data.Increase();
			_session.Data.StartSaveFlow();
			Assert.Equal(atConnect + 1, ReadChip(Side.Right).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(5, 3));

			_session.Data.StartRestoreFlow();

			Assert.Equal(atConnect, ReadChip(Side.Right).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(5, 3));
		}

		[Fact]
		public void G29_MuteReachesTheChip_AndUnmuteClearsIt()
		{
			Detect();
			_session.Data.StartFitting();
			// Mute is an effect of the right instrument, and its state is checked as the mute flag
			// in RAM through a separate connection.
			var mute = _session[Side.Right].Instrument.Data.Effects["Mute"];

			Assert.True(mute.SetState("Muting"));
			Assert.Contains(">1<", ReadChip(Side.Right).IChipSettings.ReadXMLSettings(MuteFlag, eMEMORY_TYPE.RAM));
			Assert.True(mute.SetState("Off"));
			Assert.Contains(">0<", ReadChip(Side.Right).IChipSettings.ReadXMLSettings(MuteFlag, eMEMORY_TYPE.RAM));
		}

		[Fact]
		public void G17_ActiveSlotChosen_PlaysItsProgramOnTheChip()
		{
			Detect();
			_session.Data.StartFitting();

			// Making S2 the active slot makes the chip play program 2, which ReadChipStatus
			// reports.
			_session.Fitting.Slots.Data.ActiveSlot = SlotId.S2;

			IChip chip = ReadChip(Side.Left);
			chip.IChipStatus.ReadChipStatus();
			Assert.Equal(2, chip.IChipStatus.Program);
		}

		[Fact]
		public void G35_WriteToAnInstrumentThatIsGone_StartsTheFailedFlow_WhichRetriesOnceItIsBack()
		{
			Detect();
			_session.Data.StartFitting();
			var connection = _session.Connection.Data;
			bool failed = false;
			connection.WritingToHIFailed += (sender, e) => failed = true;
			try
			{
				// With the right instrument made absent, setting Muting fails, raises
				// WritingToHIFailed and sets the status to Failed.
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", "NONE");
				Assert.False(_session[Side.Right].Instrument.Data.Effects["Mute"].SetState("Muting"));
				Assert.True(failed);
				Assert.Equal("Failed", connection.Status);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null);
			}

			// The retry runs after the variable is cleared, so the instrument is reachable again
			// and the status becomes Written.
			Assert.True(connection.GetDisposableConnectionFailedFlowController().Retry());
			Assert.Equal("Written", connection.Status);
		}

		[Fact]
		public void G16_ClientInteractiveSolution_RaisesTheSoftSoundsOfTheActiveSlot()
		{
			Detect();
			_session.Data.StartFitting();
			var clientInteractive = _session.Fitting.ClientInteractive.Data;
			clientInteractive.SelectedProblem = clientInteractive.Problems[1];     // soft sounds too weak
			clientInteractive.SelectedSolution = clientInteractive.Solutions[0];  // more soft sounds, +2 dB

			Assert.True(clientInteractive.CanApply(Sides.Left));
			clientInteractive.Apply(Sides.Left);

			// Applying to the left side alone sets the soft sounds level of slot S1 to 2.
			Assert.Equal(2, _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"].Data.Level);
		}

		[Fact]
		public void G18_ProgramFeatureStateSet_IsTheSlotsFeatureState()
		{
			Detect();
			_session.Data.StartFitting();
			var noiseReduction = _session.Fitting.Slots[SlotId.S1].Features.Data["NoiseReduction"];
			Assert.Equal("Mild", noiseReduction[Side.Left].SelectedItemId);

			// The state set on the left must be read back as the right side's state too.
			noiseReduction[Side.Left].SelectedItemId = "Strong";

			Assert.Equal("Strong", _session.Fitting.Slots[SlotId.S1].Features.Data["NoiseReduction"][Side.Right].SelectedItemId);
		}

		/// <summary>Runs the pairing flow the way the pairing dialog's buttons do, and the states it went through.</summary>
		private List<string> Pair(IPairingData pairing)
		{
			// The first state is recorded before subscribing. GoToNextState is called until it
			// returns false and Apply is then called, so the list covers every state the flow
			// entered.
			var flow = pairing.GetFlowController();
			var states = new List<string> { flow.StateId };
			flow.StateChanged += (sender, e) => states.Add(flow.StateId);
			while (flow.GoToNextState()) { }
			flow.Apply();
			return states;
		}

		[Fact]
		public void G21_PairingFlow_DetectsTheAccessoryOnEachInstrumentInTurn_AndPairsIt()
		{
			Detect();
			_session.Data.StartFitting();
			var pairing = _session.Fitting.Controls.Pairing.Data;
			Assert.True(pairing.CanPair);
			// The accessory variable decides which accessory type the flow detects, and the
			// finally clears it.
			System.Environment.SetEnvironmentVariable("EVVONEX_ACCESSORY", "LBL_SOUNDGATE");
			try
			{
				Assert.Equal(new[] { "ID_EDPC_ST_INITIALIZE", "ID_EDPC_ST_DETECT_FIRST_TIME", "ID_EDPC_ST_DETECT_SECOND_TIME", "ID_EDPC_ST_DETECTION_OK", "Finished" }, Pair(pairing));
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("EVVONEX_ACCESSORY", null);
			}
			Assert.True(pairing.GetFlowController().CanCancel);   // the finished flow's dialog may close
			Assert.True(pairing.IsPaired);
			Assert.Equal("LBL_SOUNDGATE", pairing.Type.Value.Id);
			// RemovePairing returns true and leaves IsPaired false.
			Assert.True(pairing.RemovePairing());
			Assert.False(pairing.IsPaired);
		}

		[Fact]
		public void G21_PairingWithAnInstrumentThatIsGone_EndsInTheErrorState()
		{
			Detect();
			_session.Data.StartFitting();
			var pairing = _session.Fitting.Controls.Pairing.Data;
			try
			{
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", "NONE");
				// With the right side absent, the last state recorded is the error state, and
				// nothing is paired.
				Assert.Equal("ID_EDPC_ST_ERROR", Pair(pairing).Last());
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null);
			}
			Assert.False(pairing.IsPaired);
		}

		[Fact]
		public void G22_DataLogging_HasLoggedDataOnceSwitchedOn()
		{
			Detect();
			_session.Data.StartFitting();
			var logging = _session.Fitting.Logging;
			Assert.False(logging[WearingPeriod.Fitting][Sides.Both].HasData);

			// Before logging is switched on there is no data for the fitting period; switching it
			// on gives data for both sides.
			Assert.True(logging.Data.SetLoggingEnabled(true));

			Assert.True(logging.Data.GetLoggingEnabled());
			Assert.True(logging[WearingPeriod.Fitting][Sides.Both].HasData);
		}

		[Fact]
		public void G26_CopyLeftToRight_GivesTheRightSideTheLeftGains()
		{
			Detect();
			_session.Data.StartFitting();
			var slot = _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000];
			// Only the left gets an extra loud sounds step, so the flattened grids differ before
			// the transfer and match after it.
			slot[Sides.Left]["LoudSounds"].Data.Increase();
			Assert.NotEqual(Cells(slot[Sides.Left].ResponseGrid.Data.Values), Cells(slot[Sides.Right].ResponseGrid.Data.Values));

			var transfer = _session.Fitting.Transfer.Data;
			transfer.SourceSide = Side.Left;
			Assert.True(transfer.TransferFromSourceSide());

			Assert.Equal(Cells(slot[Sides.Left].ResponseGrid.Data.Values), Cells(slot[Sides.Right].ResponseGrid.Data.Values));
		}

		[Fact]
		public void G19_FeedbackMeasurement_RunsFromItsInformationThroughTheMeasurementToTheResult_AndAcceptHoldsTheGainsBelowTheMeasuredLimit()
		{
			Detect();
			_session.Data.StartFitting();
			_session[Side.Left].Acoustics.Data.SetStateIndex("Vent", 3);       // open vent, power receiver: stable up to 40 - 2 dB a band
			_session[Side.Left].Acoustics.Data.SetStateIndex("Receiver", 1);
			var slot = _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000];
			// Thirty loud sounds steps raise the first cell to 30, above the limit measured for
			// the higher bands.
			for (int i = 0; i < 30; i++) slot[Sides.Left]["LoudSounds"].Data.Increase();
			_session.Data.ShallSaveToHIs = true;
			_session.Data.StartSaveFlow();
			// The feedback flow starts in its information state; one GoToNextState passes through
			// measuring to the result, firing StateChanged twice.
			var flow = _session.Fitting.Slots.Active.Feedback.Data.GetDisposableFlowController(Sides.Left);
			var states = new List<string>();
			flow.StateChanged += (sender, e) => states.Add(flow.StateId);
			Assert.Equal("ID_FBM_ST_MEASUREINFO", flow.StateId);

			Assert.True(flow.GoToNextState());
			Assert.Equal(new[] { "ID_FBM_ST_MEASURE", "ID_FBM_ST_RESULT" }, states);
			Assert.Equal("ID_FBM_INFO_FEEDBACK_RISK", flow.GetDisposableStateSideInformation(Side.Left).InformationIdList[0].Id);
			Assert.True(flow.Apply());

			var gains = slot[Sides.Left].ResponseGrid.Data.Values;
			// Band 0 keeps its 30, which is under the limit of 40, while band 7 is held at 40 - 2
			// * 7 = 26.
			Assert.Equal(30, gains[0, 0]);
			Assert.Equal(40 - 2 * 7, gains[0, 7]);
		}

		[Fact]
		public void G19_FeedbackMeasurement_OfAnInstrumentThatIsGone_EndsInTheErrorState()
		{
			Detect();
			_session.Data.StartFitting();
			var flow = _session.Fitting.Slots.Active.Feedback.Data.GetDisposableFlowController(Sides.Right);
			try
			{
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", "NONE");
				// GoToNextState returns false and leaves the flow in its error state, where a
				// retry is offered and apply is not.
				Assert.False(flow.GoToNextState());
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null);
			}
			Assert.Equal("ID_FBM_ST_ERROR", flow.StateId);
			Assert.True(flow.CanRetry);
			Assert.False(flow.CanApply);
		}

		[Fact]
		public void G9_InSituThreshold_IsPlayedOnTheTestedInstrument_WithTheOtherMuted_AndKeptForItsSide()
		{
			Detect();
			_session.Data.StartFitting();
			var inSitu = _session.Client.Audiometry.Editors.InSitu.Data;
			Assert.True(inSitu.CanPerformInSituAudiometry);
			inSitu.ActiveSide = Side.Left;
			inSitu.ActiveCurveType = AudiogramMeasurement.EarReceiverLevelThreshold;   // the dialog's "HTL"
			// The point is 50 at 1000 Hz on the left threshold curve.
			Assert.True(inSitu.SetPoint(1000, 50));

			// While the stimulus is pressed, the tested left side is not muted and the right is;
			// releasing the stimulus unmutes both.
			inSitu.StimulusPress = true;
			Assert.True(inSitu.ToneIsPlaying);
			Assert.Contains(">0<", ReadChip(Side.Left).IChipSettings.ReadXMLSettings(MuteFlag, eMEMORY_TYPE.RAM));
			Assert.Contains(">1<", ReadChip(Side.Right).IChipSettings.ReadXMLSettings(MuteFlag, eMEMORY_TYPE.RAM));
			inSitu.StimulusPress = false;
			Assert.False(inSitu.ToneIsPlaying);
			Assert.Contains(">0<", ReadChip(Side.Right).IChipSettings.ReadXMLSettings(MuteFlag, eMEMORY_TYPE.RAM));
			Assert.Contains(">0<", ReadChip(Side.Left).IChipSettings.ReadXMLSettings(MuteFlag, eMEMORY_TYPE.RAM));
			// SavePoint keeps the point for the left editor only, and the right has no such curve.
			inSitu.SavePoint();

			var left = _session.Client.Audiometry.Editors.InSitu[Side.Left].Data;
			Assert.Equal(50, left.GetCurve(AudiogramMeasurement.EarReceiverLevelThreshold).YValues[0]);
			Assert.False(_session.Client.Audiometry.Editors.InSitu[Side.Right].Data.HasCurve(AudiogramMeasurement.EarReceiverLevelThreshold));
			// SetPoint still accepts 120, but pressing the stimulus then plays no tone.
			Assert.True(inSitu.SetPoint(1000, 120));   // above what the instrument can give
			inSitu.StimulusPress = true;
			Assert.False(inSitu.ToneIsPlaying);
		}

		[Fact]
		public void G12_HITypeInfo_ShowsTheSerialNumberTheProgrammingDeviceReportsForEachSide()
		{
			Detect();
			_session.Data.StartFitting();
			// The session's serial number for each side must match what the device reports through
			// a separate connection, and the two sides must differ.
			Assert.Equal(ReadChip(Side.Left).CommunicationDevice.GetDeviceInfo(eSIDE.LEFT).SerialNumber.ToString(), _session[Side.Left].Instrument.Data.SerialNumber);
			Assert.Equal(ReadChip(Side.Right).CommunicationDevice.GetDeviceInfo(eSIDE.RIGHT).SerialNumber.ToString(), _session[Side.Right].Instrument.Data.SerialNumber);
			Assert.NotEqual(_session[Side.Left].Instrument.Data.SerialNumber, _session[Side.Right].Instrument.Data.SerialNumber);
		}

		[Fact]
		public void G14_ReinitialisingTheFitting_BeginsAgainFromWhatTheInstrumentsHold()
		{
			Detect();
			Assert.True(_session.Data.StartFitting());
			var soft = _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"];
			soft.Data.Increase();
			Assert.Equal(1, soft.Data.Level);

			// A second StartFitting takes the soft sounds level from 1 back to 0, since nothing
			// was saved to the instruments in between.
			Assert.True(_session.Data.StartFitting());

			Assert.Equal(0, _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"].Data.Level);
		}

		[Fact]
		public void G20_OptionsControlAndExternalDevice_AreKeptForTheInstruments_TheDeviceCodeNamingTheInstrument()
		{
			Detect();
			_session.Data.StartFitting();
			var controls = _session.Fitting.Controls.Data;
			Assert.Contains("ProgramButton", controls.IdList.Cast<string>());
			controls["ProgramButton"][Side.Left].SelectedItemId = "Off";
			Assert.Equal("Off", _session.Fitting.Controls.Data["ProgramButton"][Side.Left].SelectedItemId);

			var pairing = _session.Fitting.Controls.Pairing.Data;
			Pair(pairing);
			// The pairing code begins with the left serial number followed by a dash.
			Assert.StartsWith(_session[Side.Left].Instrument.Data.SerialNumber + "-", pairing.Code);
		}

		[Fact]
		public void G23_DataLearning_IsSwitchedOnOnlyWithDataLogging_AndKeepsItsLimits()
		{
			Detect();
			_session.Data.StartFitting();
			var learning = _session.Fitting.Logging.Learning.Data;
			Assert.False(learning.SetLearningEnabled(true));   // nothing is learned without data logging
			Assert.True(_session.Fitting.Logging.Data.SetLoggingEnabled(true));

			Assert.True(learning.SetLearningEnabled(true));
			// The lower limit chosen on the left is read back through a new access to the learning
			// data.
			learning.LearningLimitLower[Side.Left].SelectedItemId = "-6dB";

			Assert.True(_session.Fitting.Logging.Learning.Data.GetLearningEnabled());
			Assert.Equal("-6dB", _session.Fitting.Logging.Learning.Data.LearningLimitLower[Side.Left].SelectedItemId);
		}

		[Fact]
		public void G25_ExternalRemMode_IsSwitchedOnForTheActiveSlot()
		{
			Detect();
			_session.Data.StartFitting();
			var externalRem = _session.Fitting.Slots.Active.ExternalRemMode.Data;
			Assert.Equal("Off", externalRem["ExternalREM"][Side.Right].SelectedItemId);

			// ExternalREM of the active slot starts Off on the right and reads On after being set.
			externalRem["ExternalREM"][Side.Right].SelectedItemId = "On";

			Assert.Equal("On", _session.Fitting.Slots.Active.ExternalRemMode.Data["ExternalREM"][Side.Right].SelectedItemId);
		}

		[Fact]
		public void G27_Testbox_MeasuresOnlyWithAConnectedInstrument_AndShowsTheResponseOfTheAudibleSlot()
		{
			_session.OfficeSessionManager.NewClient();
			_session.OfficeSessionManager.SaveClient();
			// No measurement is possible before detection and fitting, and one is possible after
			// them.
			Assert.False(_session.Testbox.Data.CanPerformMeasurement);
			_session.Detection.Data.Start(ProgrammingChannel.Undefined);
			_session.Data.StartFitting();
			Assert.True(_session.Testbox.Data.CanPerformMeasurement);

			var response = _session.Fitting.Slots.Audible[Side.Left].Graph.Data;
			double before = response.GetResponseCurve(40).YValues[0];
			_session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"].Data.Increase();

			// One soft sounds step on slot S1 raises the first point of the audible left curve for
			// 40 by exactly 1.
			Assert.Equal(before + 1, response.GetResponseCurve(40).YValues[0]);
		}

		[Fact]
		public void G28_SoundGateDemo_FinishesWithItsFinishButton()
		{
			Detect();
			_session.Data.StartFitting();
			var demo = _session.Fitting.Slots.Audible.Data.GetDisposableDemonstrationModeFlowController();
			bool finished = false;
			demo.Finished += (sender, e) => finished = true;

			// One next action finishes the demonstration flow and raises Finished.
			Assert.True(demo.ActionExecute("next"));
			Assert.True(finished);
		}

		[Fact]
		public void G36_EasyFitFeedbackReduction_BringsTheGainsOfTheSlotsDown()
		{
			Detect();
			_session.Data.StartFitting();
			var slot = _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000];
			for (int i = 0; i < 60; i++) slot[Sides.Left]["LoudSounds"].Data.Increase();
			Assert.Equal(60, slot[Sides.Left].ResponseGrid.Data.Values[0, 0]);

			// Sixty steps put the first cell at 60, and one easy-fit step over both sides brings
			// it down to 50.
			Assert.True(_session.Fitting.Slots.Active.Feedback.Data.GetDisposableEasyFitFlowController(Sides.Both).GoToNextState());

			Assert.Equal(50, slot[Sides.Left].ResponseGrid.Data.Values[0, 0]);
		}

		[Fact]
		public void G24_RemFit_CalibratesMeasuresTheUnaidedAndAidedEar_AndApplyingBringsTheActiveSlotToTheAudiogramsTarget()
		{
			Detect();
			_session.Data.StartFitting();
			// Sets and saves a 1000 Hz point at the given level for both sides on one audiogram
			// editor, then applies the editor.
			void Threshold(IBaseAudiometryEditorData audiogram, int level)
			{
				foreach (Side side in Sides.Both)
				{
					audiogram.ActiveSide = side;
					audiogram.ActiveCurveType = AudiogramMeasurement.AirConduction;   // in situ too: its HTL is this curve
					Assert.True(audiogram.SetPoint(1000, level));
					audiogram.SavePoint();
				}
				Assert.True(audiogram.Apply());
			}
			Threshold(_session.Client.Audiometry.Editors.Office.Data, 60);
			_session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"].Data.Increase();   // tuned, not saved to the chip
			var reag = _session.RemFit[Side.Left].ReagGraph;
			var shown = new List<int>();   // the aided curve's points each time its graph is told of a change
			// Each NodeChanged records how many points the aided curve has, so the check below can
			// find an update that carries all 8.
			reag.NodeChanged += (sender, e) => shown.Add(reag.Data.GetCurve(BLCurveType.RemFitMeasuredReag1Signal, 65).YValues.Length);
			for (int fit = 0; fit < 2; fit++)   // fitting again changes nothing more
			{
				using (_session.Fitting.GetUpdateLock())   // held by the AutoFit command while its dialog is open
				using (var graphs = _session.Fitting.GetUpdateLockModalObserver(null, null))   // as the dialog's graphs watch it
				using (var flow = _session.RemFit.Data.GetFlowController())
				{
					// The observer reports no lock even though the fitting update lock is held.
					Assert.False(graphs.IsLocked);
					var states = new List<string> { flow.StateId };
					flow.StateChanged += (sender, e) => states.Add(flow.StateId);

					while (flow.GoToNextState()) { }
					double aided40 = _session.RemFit[Side.Left].ReagGraph.Data.GetCurve(BLCurveType.RemFitMeasuredReag1Signal, 40).YValues[4];
					double played = _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left].ResponseGrid.Data.Values[3, 4];   // soft sounds at 2 kHz
					Assert.Contains(8, shown);
					Assert.Empty(reag.Data.GetCurve(BLCurveType.RemFitMeasuredReag2Signal, 65).YValues);   // no second signal measured
					Assert.True(flow.Apply());

					Assert.Equal(new[] { "StTubeCalibration.Calibrate", "StTubeCalibration.Calibrating", "StReug.Measure", "StReug.Measuring", "StReag.Measure", "StReag.Measuring", "StApply", "Finished" }, states);
					// For example, if the slot plays 20 at that cell, the aided curve must read
					// 32.
					Assert.Equal(12 + played, aided40);   // open ear at 2 kHz plus the gain the slot plays, tuned, not saved to the chip
				}
				var gains = _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left].ResponseGrid.Data.Values;
				// With a threshold of 60, soft sounds come to 60 / 2 = 30 and loud sounds to 30 -
				// 9 = 21, the same on both passes.
				Assert.Equal(60 / 2, gains[3, 4]);           // soft sounds: half the threshold
				Assert.Equal(60 / 2 - 3 * 3, gains[0, 4]);   // loud sounds, three level rows up
			}
			// the in-situ audiogram chosen as the client's source is the one fitted to and drawn
			Threshold(_session.Client.Audiometry.Editors.InSitu.Data, 80);
			// With the in-situ threshold of 80 as the source, the htl curve reads 80 and apply
			// sets soft sounds to 40.
			Assert.True(_session.Client.Audiometry.Data.SetCurrentAudiogramSource(AudiogramSource.InSitu));
			using (var flow = _session.RemFit.Data.GetFlowController())
			{
				while (flow.GoToNextState()) { }
				Assert.Equal(80, reag.Data.GetHtlCurve().YValues[0]);
				Assert.True(flow.Apply());
			}
			Assert.Equal(80 / 2, _session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left].ResponseGrid.Data.Values[3, 4]);
		}

		[Fact]
		public void G24_RemFitMeasurementOfAnInstrumentThatIsGone_EndsInTheRemFitError()
		{
			Detect();
			_session.Data.StartFitting();
			var audiogram = _session.Client.Audiometry.Editors.Office.Data;
			foreach (Side side in Sides.Both)
			{
				audiogram.ActiveSide = side;
				Assert.True(audiogram.SetPoint(1000, 40));
				audiogram.SavePoint();
			}
			audiogram.Apply();
			var flow = _session.RemFit.Data.GetFlowController();
			try
			{
				// The right side is absent only while stepping; the flow stops in the rem fit
				// error state, offering a retry but not apply.
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", "NONE");
				while (flow.GoToNextState()) { }
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null);
			}
			Assert.Equal("StMain.ErrorRemFit", flow.StateId);
			Assert.True(flow.CanRetry);
			Assert.False(flow.CanApply);
		}

		/// <summary>
		/// Flattens a matrix row by row, so two grids compare cell by cell as equal lists.
		/// </summary>
		private static List<int> Cells(Matrix<int> matrix)
		{
			var cells = new List<int>();
			for (int row = 0; row < matrix.RowCount; row++)
				for (int col = 0; col < matrix.ColCount; col++) cells.Add(matrix[row, col]);
			return cells;
		}

		/// <summary>
		/// The same register path as the device tests' Mute; its RAM value reads 1 while muted and
		/// 0 otherwise.
		/// </summary>
		private const string MuteFlag = "software_fixed/windowmcx_fixed_mmi/button_mute_activated";

		[Fact]
		public void G5_LockedInstrument_RefusesAWrongPassword_AndOpensWithItsOwn()
		{
			// The left password variable makes the left instrument report locked at detection,
			// leaving only the right side available.
			System.Environment.SetEnvironmentVariable("EVVONEX_HI_PASSWORD_LEFT", "4711");
			try
			{
				var detection = Detect();
				var left = Found(detection, Side.Left);
				Assert.Equal(LockState.Locked, left.LockState);
				Assert.Equal(Sides.Right, _session.AvailableSides);

				// A wrong password keeps the left locked, the matching one unlocks it, and the
				// right stays unlocked throughout.
				left.PasswordToCheck = "1234";
				Assert.Equal(LockState.Locked, left.LockState);

				left.PasswordToCheck = "4711";
				Assert.Equal(LockState.Unlocked, left.LockState);
				Assert.Equal(LockState.Unlocked, Found(detection, Side.Right).LockState);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("EVVONEX_HI_PASSWORD_LEFT", null);
			}
		}
	}
}
