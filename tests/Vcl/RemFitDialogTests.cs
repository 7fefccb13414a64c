using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views.V01;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Vcl
{
	/// <summary>G24: the REM-fit dialog opens through the framework as the AutoFit command opens it, one set of graphs per side.</summary>
	public class RemFitDialogTests
	{
		[Fact]
		public void RemFitDialogOpensWithItsGraphsConfiguredForEachSide()
		{
			using (new FacadeTestData())
			using (var session = FacadeV01.CreateSession())
			{
				ViewFactory.Register();
				session.OfficeSessionManager.NewClient();
				session.OfficeSessionManager.SaveClient();
				Assert.True(session.Detection.Data.Start(ProgrammingChannel.Undefined));
				session.Data.StartFitting();
				var context = new SapphireContext { SessionFactory = () => session };
				using (var dialog = PresenterProvider.CreatePresenter<RemFitDialogPresenter>("RemFitDialogPresenter", context))
				{
					dialog.Initialize();
					Assert.Equal(Side.Left, ((GraphView)dialog.reugGraphLeft.View).Configuration);
					Assert.Equal(Side.Right, ((GraphView)dialog.remFitApplyGraphRight.View).Configuration);
					var window = (System.Windows.Forms.Form)dialog.CreateDialogViewContainer();
					window.Shown += (s, e) => window.Close();
					dialog.Show();
				}
			}
		}
	}
}
