using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G3, G4, G6, G8-G10, G12-G14: the prefitting jobs of the running program, driven through their pages and dialogs as a user does.</summary>
	public class GuiDJobTests
	{
		private static Evvonex.Gui.Presenters.BaseStatePresenter Activate(string stateId)
		{
			Assert.True(Program.MainPresenter.StateMachine.ActivateState(stateId));
			return Program.MainPresenter.StateMachine.ActiveState;
		}

		/// <summary>Detects the instruments from the toolbar: the instruments the dialog finds are applied.</summary>
		private static void Detect(Ui ui)
		{
			ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
			StartTests.Execute("Detection");
			using (var session = StartTests.Session()) Assert.Equal(Sides.Both, session.ConnectedSides);
		}

		/// <summary>The control of the main window with this name, inside the control of that name.</summary>
		private static T Shown<T>(string within, string name) => Program.MainWindow.Controls.Find(within, true).First().Controls.Find(name, true).OfType<T>().First();

		/// <summary>Moves the mouse to a point of a control and clicks there, as the user's mouse does.</summary>
		private static void Mouse(Control control, string handler, int x, int y) =>
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0) });

		/// <summary>Saves a dialog with its Save button; one that stays open is closed, so the test goes on.</summary>
		private static void Save(Form dialog)
		{
			Ui.Click(dialog, "btnSave");
			if (dialog.Visible) dialog.Close();
		}

		[Fact]
		public void G8_PointEnteredInTheAudiogramEditor_IsInTheClientsAudiogram()
		{
			StartTests.Started(ui =>
			{
				// the client whose audiogram it is, chosen in the list (with none chosen the audiogram tab is off)
				using (var session = StartTests.Session()) { session.OfficeSessionManager.NewClient(); session.OfficeSessionManager.SaveClient(); }
				StartTests.Execute("ClientManager");
				var clients = (DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First();
				clients.CurrentCell = clients.Rows[0].Cells[0];
				var state = (ClientManagerStatePresenter)Program.MainPresenter.StateMachine.ActiveState;
				state.SelectedIndex = 1;
				var page = (StandaloneAudiogramPagePresenter)state.SelectedPagePresenter;
				ui.On("AudiogramEditorDialogPresenter", editor =>
				{
					var graph = editor.Controls.Find("graphLeft", true).First().Controls.Find("audioGraph", true).OfType<AudioGraphControl>().First();
					// it opens on the ear its audiogram editor has active, the right: only that graph has the crosshairs
					Assert.True(editor.Controls.Find("graphRight", true).First().Controls.Find("audioGraph", true).OfType<AudioGraphControl>().First().IsShowCrosshairs);
					Assert.False(graph.IsShowCrosshairs);
					Mouse(graph, "OnMouseMove", 150, 120);
					Mouse(graph, "OnMouseClick", 150, 120);
					// a point of the UCL curve chosen in the curve selection, deleted through the right button's pop-up menu
					((ComboBox)editor.Controls.Find("sel1CurveSelection", true).First()).SelectedIndex = 2;
					Mouse(graph, "OnMouseMove", 200, 60);
					Mouse(graph, "OnMouseClick", 200, 60);
					Assert.Equal(2, graph.Curves.Count());
					typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { new MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, 200, 60, 0) });
					var popUp = ((Evvonex.Gui.Views.V01.AudiogramEditorDialogView)editor.Controls.Find("AudiogramEditorDialogPresenter", true).First()).PopUp;
					Assert.True(popUp.Visible);
					popUp.Items["AudiogramEditorDeletePoint"].PerformClick();
					popUp.Close();
					Save(editor);
				});
				((Button)page.btnEditAudiograms).PerformClick();
				Assert.Equal(new[] { "AudiogramEditorDialogPresenter" }, ui.Shown);
				using (var session = StartTests.Session())
				{
					Assert.Single(session.Client.Audiometry.Views[AudiogramSource.BaseData][Side.Left].Data.GetCurve(AudiogramMeasurement.AirConduction).YValues);
					Assert.Empty(session.Client.Audiometry.Views[AudiogramSource.BaseData][Side.Left].Data.GetCurve(AudiogramMeasurement.UCL).YValues);
				}
				// a later opening shows the point entered in it; Cancel, OK and the close box close the editor and drop it
				Func<Form, AudioGraphControl> left = editor => editor.Controls.Find("graphLeft", true).First().Controls.Find("audioGraph", true).OfType<AudioGraphControl>().First();
				foreach (Action<Form> close in new Action<Form>[] { editor => Ui.Click(editor, "btnCancel"), editor => Ui.Click(editor, "btnOK"), editor => editor.Close() })
					ui.On("AudiogramEditorDialogPresenter", editor =>
					{
						Assert.Single(left(editor).Curves.Single().Data.XValues);
						Mouse(left(editor), "OnMouseMove", 100, 120);
						Mouse(left(editor), "OnMouseClick", 100, 120);
						Assert.Equal(2, left(editor).Curves.Single().Data.XValues.Length);
						close(editor);
						Assert.False(editor.Visible);
					});
				ui.On("AudiogramEditorDialogPresenter", editor => { Assert.Single(left(editor).Curves.Single().Data.XValues); editor.Close(); });
				for (int i = 0; i < 4; i++) ((Button)page.btnEditAudiograms).PerformClick();
			});
		}

		[Fact]
		public void G9_InSituThresholdHeardAndStoredInTheDialog_IsKeptInTheClientsAudiogram()
		{
			StartTests.Started(ui =>
			{
				using (var session = StartTests.Session()) StartTests.SaveAudiogramPoint(session);   // the office audiogram: left HTL 1000/40
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateAudiogram"));
				Detect(ui);   // while the audiogram page stays open
				bool played = false;
				ui.On("InSituAudiometryDialogPresenter", inSitu =>
				{
					((ComboBox)inSitu.Controls.Find("sel1CurveSelection", true).First()).SelectedIndex = 0;   // HTL
					for (int i = 0; i < 10; i++) Mouse(inSitu.Controls.Find("btnDownArrow", true).First(), "OnMouseDown", 1, 1);   // 50 dB
					var stimulus = inSitu.Controls.Find("btnStimulus", true).First();
					Mouse(stimulus, "OnMouseDown", 1, 1);
					played = ((Evvonex.Gui.Views.V01.InSituAudiometryDialogView)inSitu.Controls.Find("InSituAudiometryDialogPresenter", true).First()).TonePlaying;
					Mouse(stimulus, "OnMouseUp", 1, 1);
					Ui.Click(inSitu, "btnStore");
					((ComboBox)inSitu.Controls.Find("sel1CurveSelection", true).First()).SelectedIndex = 1;   // UCL
					for (int i = 0; i < 2; i++) Mouse(inSitu.Controls.Find("btnDownArrow", true).First(), "OnMouseDown", 1, 1);   // 60 dB
					Ui.Click(inSitu, "btnStore");
					Save(inSitu);
				});
				((Button)Shown<Control>("audiogramNavigation", "btnInSituAudiometry")).PerformClick();
				Assert.Equal(new[] { "MessageBoxDialogPresenter", "InSituAudiometryDialogPresenter" }, ui.Shown.Skip(ui.Shown.Count - 2));
				Assert.True(played);
				using (var session = StartTests.Session())
				{
					var inSitu = session.Client.Audiometry.Editors.InSitu;   // a fresh editor, from the client's audiogram
					Assert.True(inSitu[inSitu.Data.ActiveSide].Data.HasCurve(AudiogramMeasurement.EarReceiverLevelThreshold));
					// the in-situ audiogram is the client's own: the office audiogram is not in it and stays as it was entered
					Assert.False(inSitu[Side.Left].Data.HasCurve(AudiogramMeasurement.EarReceiverLevelThreshold));
					var office = session.Client.Audiometry.Views[AudiogramSource.Office];
					Assert.Equal(new[] { 40.0 }, office[Side.Left].Data.GetCurve(AudiogramMeasurement.AirConduction).YValues);
					Assert.False(office[Side.Right].Data.HasCurve(AudiogramMeasurement.AirConduction) || office[Side.Right].Data.HasCurve(AudiogramMeasurement.UncomfortableLevel));
				}
				string title = null;
				ui.On("InSituAudiometryDialogPresenter", inSitu =>
				{
					// the threshold shows on its side's graph, and Delete's choice of the point deletes it; Cancel with the tone held closes the dialog and takes back the other side's mute
					var right = inSitu.Controls.Find("graphRight", true).First().Controls.Find("audioGraph", true).OfType<AudioGraphControl>().First();
					Assert.Contains(right.Curves, c => c.Data.YValues.SequenceEqual(new[] { 50.0 }));
					((ComboBox)inSitu.Controls.Find("sel1CurveSelection", true).First()).SelectedIndex = 0;   // HTL
					ui.On("InSituAudiometryDeleteDialogPresenter", delete => { title = delete.Text; ((Evvonex.Vcl.Common.ISelectOne)delete.Controls.Find("sel1DeleteOptions", true).First()).SelectedItemId = "deletePoint"; Ui.Click(delete, "btnOK"); });
					Ui.Click(inSitu, "btnDelete");
					Assert.DoesNotContain(right.Curves, c => c.Data.YValues.Contains(50.0));
					for (int i = 0; i < 10; i++) Mouse(inSitu.Controls.Find("btnDownArrow", true).First(), "OnMouseDown", 1, 1);
					Mouse(inSitu.Controls.Find("btnStimulus", true).First(), "OnMouseDown", 1, 1);
					Assert.Contains(">1<", GuiFJobTests.Muted(Side.Left));
					Ui.Click(inSitu, "btnCancel");
					Assert.False(inSitu.Visible);
					Assert.Contains(">0<", GuiFJobTests.Muted(Side.Left));
				});
				((Button)Shown<Control>("audiogramNavigation", "btnInSituAudiometry")).PerformClick();
				Assert.Equal(new[] { "InSituAudiometryDialogPresenter", "InSituAudiometryDeleteDialogPresenter" }, ui.Shown.Skip(ui.Shown.Count - 2));
				Assert.StartsWith("BTN_INSITU_HTL ", title);   // the delete dialog names the threshold's curve
			});
		}

		[Fact]
		public void G12_HITypeInfo_ShowsTheSerialNumberOfEachDetectedInstrument()
		{
			StartTests.Started(ui =>
			{
				Detect(ui);
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateHearingInstrumentType"));
				using (var session = StartTests.Session())
					foreach (Side side in Sides.Both)
						Assert.EndsWith(session[side].Instrument.Data.SerialNumber, Shown<Label>("Info" + side, "lblSerialNumber").Text);
			});
		}

		[Fact]
		public void G13_AcousticOptionChosenOnItsPage_IsTheInstrumentsAcoustics()
		{
			StartTests.Started(ui =>
			{
				Detect(ui);
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateAcoustics"));
				var option = Shown<ComboBox>("SelectionLeft", "sel1Option1");
				int chosen = option.SelectedIndex == 0 ? 1 : 0;
				option.SelectedIndex = chosen;
				using (var session = StartTests.Session())
				{
					var acoustics = session[Side.Left].Acoustics.Data;
					Assert.Equal(chosen, acoustics.GetStateIndex(acoustics.IdList[0]));
				}
			});
		}

		[Fact]
		public void G14_FittingStartedFromTheToolbar_OpensTheFittingModule_AndReinitialisingTakesBackItsTuning()
		{
			StartTests.Started(ui =>
			{
				Detect(ui);
				StartTests.Execute("StartOrReinitializeFitting");
				Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
				foreach (var button in Program.MainWindow.Controls.Find("btnUpVolume", true))
					if (button.Visible) ((IButtonControl)button).PerformClick();
				using (var session = StartTests.Session())
				{
					var volume = ((ITuningControl)session.Fitting.Slots.Active.Tuning1[Sides.Left]["Volume"]).Data;
					Assert.Equal(1, volume.Level);
					StartTests.Execute("StartOrReinitializeFitting");
					Assert.Equal(0, ((ITuningControl)session.Fitting.Slots.Active.Tuning1[Sides.Left]["Volume"]).Data.Level);
				}
			});
		}

		[Fact]
		public void G14_SaveOnTheSaveAndQuitPageOfPrefitting_SavesTheSessionWithItsComment()
		{
			StartTests.Started(ui =>
			{
				string clientId;
				using (var session = StartTests.Session())
				{
					clientId = session.OfficeSessionManager.NewClient().ClientId.Value;
					session.OfficeSessionManager.SaveClient();
				}
				var page = ((FrameStatePresenter)Activate("stateSaveAndQuitPrefitting")).SelectedPagePresenter;
				var save = (Control)((SaveAndQuitPrefittingPagePresenter)page).trigSave;
				Ui.Type(Program.MainWindow, "txbComment", "prefitting only");
				Assert.True(save.Enabled);
				((IButtonControl)save).PerformClick();
				using (var session = StartTests.Session())
					Assert.Equal("prefitting only", session.OfficeSessionManager.ClientList.Client.FindByClientId(clientId).GetSessionRows().Single().Comment);
			});
		}
	}
}
