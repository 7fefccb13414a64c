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
	/// <summary>G24: the REM-fit dialog opens through the framework as the AutoFit command opens it, one set of graphs per side, within the screen.</summary>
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
					var shown = System.Drawing.Rectangle.Empty;
					window.Shown += (s, e) => { shown = window.Bounds; window.Close(); };
					dialog.Show();
					// the column of graphs is taller than the screen: the window stays on it and scrolls to the buttons below
					var screen = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
					Assert.True(dialog.View.Control.Height > screen.Height);
					Assert.True(screen.Contains(shown) && window.AutoScroll, shown + " on " + screen);
				}
			}
		}
	}
}
