/*
 * Exercises the business layer through FacadeV01 sessions and editors, backed by FacadeTestData.
 * Most tests write in one session or editor, dispose it, then read the result back from a fresh
 * one. This shows the data persists beyond the object that wrote it.
 */
using System;
using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Xunit;

namespace Evvonex.Tests.Facade
{
	/// <summary>the business-layer stand-in, reached through the facade as the program joins it.</summary>
	public class BusinessLayerTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test and calls Dispose after it, so each test gets
		/// its own test data, released when the test ends.
		/// </summary>
		private readonly FacadeTestData _data = new FacadeTestData();

		public void Dispose() => _data.Dispose();

		[Fact]
		public void SavedClient_IsInAFreshSessionsClientList_WithItsData()
		{
			string id;
			using (var session = FacadeV01.CreateSession())
			{
				var client = session.OfficeSessionManager.NewClient();
				client.FirstName.Value = "Dora";
				client.LastName.Value = "Ek";
				client.City.Value = "Lund";
				session.OfficeSessionManager.SaveClient();
				// The id is read before the session is disposed, because the second session finds
				// the client only by this id.
				id = client.ClientId.Value;
			}

			using (var session = FacadeV01.CreateSession())
			{
				var row = session.OfficeSessionManager.ClientList.Client.FindByClientId(id);
				Assert.Equal("Dora", row.FirstName);
				Assert.Equal("Ek", row.LastName);
				Assert.Equal("Lund", session.OfficeSessionManager.LoadClient(id).City.Value);
			}
		}

		[Fact]
		public void AudiogramPoint_EnteredMovedAndDeleted()
		{
			using (var session = FacadeV01.CreateSession())
			{
				session.OfficeSessionManager.NewClient();
				session.OfficeSessionManager.SaveClient();
				var editor = session.Client.Audiometry.Editors.Office.Data;
				// Side and curve type are set before any point, since SetPoint and SavePoint act
				// on the active curve.
				editor.ActiveSide = Side.Left;
				editor.ActiveCurveType = AudiogramMeasurement.AirConduction;
				var left = session.Client.Audiometry.Editors.OfficeAudiogram(Side.Left);

				Assert.True(editor.SetPoint(1000, 40));
				editor.SavePoint();
				var curve = left.GetCurve(AudiogramMeasurement.AirConduction);
				Assert.Equal(40, curve.YValues[Array.IndexOf(curve.XValues, 1000.0)]);

				// Setting the same frequency again replaces the point instead of adding one, so
				// Single() finds one value, 55.
				Assert.True(editor.SetPoint(1000, 55));
				editor.SavePoint();
				Assert.Equal(55, left.GetCurve(AudiogramMeasurement.AirConduction).YValues.Single());

				Assert.True(editor.DeleteActivePoint());
				Assert.Empty(left.GetCurve(AudiogramMeasurement.AirConduction).YValues);
				// 1100 is refused, so SetPoint returns false.
				Assert.False(editor.SetPoint(1100, 40));
			}
		}

		[Fact]
		public void Preference_ChangedAndApplied_IsReadBackAfterReopening()
		{
			using (var session = FacadeV01.CreateSession())
			{
				var editor = session.Preferences.Editor.Data;
				editor.GetPreferenceById("ID_PREFERENCE_UI_MODE").Group.SelectedItemId = "ID_PREFERENCE_VALUE_UI_MODE_EASYFIT";
				// ApplyChanges is called before the session is disposed, and the second session
				// sees the chosen value only through the applied changes.
				editor.ApplyChanges();
			}

			using (var session = FacadeV01.CreateSession())
			{
				Assert.Equal("ID_PREFERENCE_VALUE_UI_MODE_EASYFIT", session.Preferences.Data.GetPreferenceById("ID_PREFERENCE_UI_MODE").Group.SelectedItemId);
			}
		}
	
		[Fact]
		public void NoahUserPreferencesEditor_WritesTheStore_WhichItselfIsReadOnly()
		{
			using (var editor = FacadeV01.GetDisposableNoahUserPreferencesEditor())
			{
				editor.HcpCompany1 = "Hearing Care Lund";
				// The corrections are frequency and value pairs; here 1000 maps to 12.
				editor.SetAbrCorrections(new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> { new System.Collections.Generic.KeyValuePair<int, int>(1000, 12) });
			}

			// The editor is disposed first, and the store opened after it reads what the editor
			// wrote.
			using (var store = FacadeV01.GetDisposableNoahUserPreferencesStore())
			{
				Assert.Equal("Hearing Care Lund", store.HcpCompany1);
				Assert.Equal(12, store.GetAbrCorrections().Single(c => c.Key == 1000).Value);
				// The store only reads: setting a property throws InvalidOperationException.
				Assert.Throws<InvalidOperationException>(() => store.HcpCompany1 = "x");
			}
		}

		[Fact]
		public void EndSession_SavedToTheOfficeDatabase_AddsTheSessionWithItsComment()
		{
			using (var session = FacadeV01.CreateSession())
			{
				var client = session.OfficeSessionManager.NewClient();
				session.OfficeSessionManager.SaveClient();
				// Saving to the hearing instruments is turned off, so the flow is checked against
				// the office database alone.
				session.Data.ShallSaveToHIs = false;
				session.Data.Comment = "first visit";

				session.Data.StartSaveFlow();

				var row = session.OfficeSessionManager.ClientList.Client.FindByClientId(client.ClientId.Value);
				Assert.Equal("first visit", row.GetSessionRows().Single().Comment);
				// After the session is saved, the client can start a follow-up.
				Assert.True(session.OfficeSessionManager.CanStartFollowUp(client.ClientId.Value));
			}
		}
}
}
