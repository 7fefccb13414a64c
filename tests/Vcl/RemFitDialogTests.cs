using System.Linq;
using System.Windows.Forms;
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
	/// <summary>G24: the REM-fit dialog opens through the framework as the AutoFit command opens it, one set of graphs per side, within the screen;
	/// its Apply is one undoable step.</summary>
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
				var audiogram = session.Client.Audiometry.Editors.Office.Data;
				foreach (Side side in Sides.Both)
				{
					audiogram.ActiveSide = side;
					Assert.True(audiogram.SetPoint(1000, 60));
					audiogram.SavePoint();
				}
				Assert.True(audiogram.Apply());
				var context = new SapphireContext { SessionFactory = () => session };
				int steps = 0;
				context.ActionManager.UndoableActionStarted += (sender, e) => steps++;
				using (var dialog = PresenterProvider.CreatePresenter<RemFitDialogPresenter>("RemFitDialogPresenter", context))
				{
					dialog.Initialize();
					Assert.Equal(Side.Left, ((GraphView)dialog.reugGraphLeft.View).Configuration);
					Assert.Equal(Side.Right, ((GraphView)dialog.remFitApplyGraphRight.View).Configuration);
					var window = (System.Windows.Forms.Form)dialog.CreateDialogViewContainer();
					var shown = System.Drawing.Rectangle.Empty;
					int[] top = null;
					window.Shown += (s, e) =>
					{
						shown = window.Bounds;
						top = new[] { dialog.reugGraphRight, dialog.reagGraphRight, dialog.remFitApplyGraphRight, dialog.reugGraphLeft, dialog.reagGraphLeft, dialog.remFitApplyGraphLeft }
							.Select(p => p.View.Control).Concat(new[] { (System.Windows.Forms.Control)dialog.View.FindControl("btnNext") }).Select(c => c.PointToScreen(System.Drawing.Point.Empty).Y).ToArray();
						// measured through to the apply page, the fit's Apply is one undoable step
						var flow = session.RemFit.Data.GetFlowController();
						while (flow.GoToNextState()) { }
						((IButtonControl)window.Controls.Find("btnApply", true).First(button => button.Visible)).PerformClick();
						window.Close();
					};
					dialog.Show();
					Assert.Equal(1, steps);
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
