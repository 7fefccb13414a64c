/*
 * Exercises the facade session's client handling. A client made and saved through the office
 * session manager is read back by its id. A gender change wrapped in a named transaction can be
 * undone and redone. The manager returned by OfficeSessionManager keeps its current client between
 * accesses. The NewClient helper fills every personal field and saves, so later reads compare
 * against known values.
 */
using System;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Xunit;

namespace Evvonex.Tests.Facade
{
	/// <summary>the facade session as the program opens it (FacadeV01, the session tree, Factory).</summary>
	public class FacadeSessionTests : IDisposable
	{
		private readonly FacadeTestData _data = new FacadeTestData();
		private readonly ISession _session = FacadeV01.CreateSession();

		public void Dispose()
		{
			_session.Dispose();
			_data.Dispose();
		}

		/// <summary>
		/// Returns the id the saved client was given, which LoadClient takes to read the client
		/// back.
		/// </summary>
		private string NewClient(string firstName, string lastName)
		{
			var client = _session.OfficeSessionManager.NewClient();
			client.FirstName.Value = firstName;
			client.LastName.Value = lastName;
			client.BirthDate = new DateTime(1950, 3, 4);
			client.Gender = Gender.Male;
			_session.OfficeSessionManager.SaveClient();
			return client.ClientId.Value;
		}

		[Fact]
		public void NewClient_PersonalDataSet_IsReadBack()
		{
			string id = NewClient("Anna", "Berg");

			var loaded = _session.OfficeSessionManager.LoadClient(id);

			Assert.Equal("Anna", loaded.FirstName.Value);
			Assert.Equal("Berg", loaded.LastName.Value);
			Assert.Equal(new DateTime(1950, 3, 4), loaded.BirthDate);
			Assert.Equal(Gender.Male, loaded.Gender);
			Assert.Equal("Anna", _session.Client.Data.FirstName);
		}

		[Fact]
		public void Undo_AfterAChange_GivesTheOldValueBack_AndRedoTheNew()
		{
			NewClient("Anna", "Berg");
			var transactions = _session.TransactionManager.Data;

			// The change is recorded under the action id given to StartTransaction, which becomes
			// the first entry of UndoList once EndTransaction closes it.
			transactions.StartTransaction("ID_ACTION_GENDER");
			_session.Client.Data.Gender = Gender.Female;
			transactions.EndTransaction();
			Assert.Equal(Gender.Female, _session.Client.Data.Gender);
			Assert.Equal("ID_ACTION_GENDER", transactions.UndoList[0].ActionId);

			// Undo(1) steps back one transaction; with only the gender change recorded, nothing is
			// left to undo afterwards, and Redo(1) reapplies it.
			transactions.Undo(1);
			Assert.Equal(Gender.Male, _session.Client.Data.Gender);
			Assert.False(transactions.CanUndo);

			transactions.Redo(1);
			Assert.Equal(Gender.Female, _session.Client.Data.Gender);
		}

		[Fact]
		public void OfficeSessionManager_IsTheSameOnEveryAccess_SoItsClientStays()
		{
			var client = _session.OfficeSessionManager.NewClient();
			client.FirstName.Value = "Carl";

			Assert.Same(client, _session.OfficeSessionManager.Client);
		}
	}
}
