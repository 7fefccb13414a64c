using System.Windows.Forms;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views.V01;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Presenters
{
	/// <summary>G2: a new client is entered in the client editor and saved to the office database.</summary>
	public class ClientEditorDialogTests
	{
		[Fact]
		public void NewClientEnteredInTheEditorIsSavedWithOk()
		{
			using (var data = new FacadeTestData())
			{
				ViewFactory.Register();
				var context = new SapphireContext { SessionFactory = () => FacadeV01.CreateSession() };
				string clientId;
				using (var editor = PresenterProvider.CreateAndInitializePresenter<ClientEditorDialogPresenter>("ClientEditorDialogPresenter", context))
				{
					editor.ClientNumber = null;
					clientId = editor.ClientNumber;
					var window = (Form)editor.CreateDialogViewContainer();
					window.Shown += (s, e) =>
					{
						editor.txtFirstName.Text = "Anna";
						editor.txtLastName.Text = "Berg";
						((Button)editor.btnOK).PerformClick();
					};
					editor.Show();
				}
				// the editor's session ends with it, and lets go of the office database
				context.PushNewSession();
				context.PopPriorSession();

				Assert.False(string.IsNullOrEmpty(clientId));
				using (var session = FacadeV01.CreateSession())
				{
					var client = session.OfficeSessionManager.LoadClient(clientId);
					Assert.Equal("Anna", client.FirstName.Value);
					Assert.Equal("Berg", client.LastName.Value);
				}
			}
		}
	}
}
