using System.Linq;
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
					int[] top = null;
					window.Shown += (s, e) => { shown = window.Bounds; top = new[] { dialog.reugGraphRight, dialog.reagGraphRight, dialog.remFitApplyGraphRight, dialog.reugGraphLeft, dialog.reagGraphLeft, dialog.remFitApplyGraphLeft }
						.Select(p => p.View.Control).Concat(new[] { (System.Windows.Forms.Control)dialog.View.FindControl("btnNext") }).Select(c => c.PointToScreen(System.Drawing.Point.Empty).Y).ToArray(); window.Close(); };
					dialog.Show();
					// a side's graphs stand in a row, the sides' rows one above the other, the page and its buttons below them
					var screen = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
					Assert.Equal(top[0], top[2]);
					Assert.True(top[0] < top[3] && top[3] < top[6], string.Join(",", top));
					Assert.True(screen.Contains(shown), shown + " on " + screen);
				}
			}
		}
	}
}
