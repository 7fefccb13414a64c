using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Reports;
using Evvonex.Gui.Reports.V01;
using Evvonex.Gui.Views.V01;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Vcl
{
	/// <summary>G32: the reports ticked in the report selection are laid out in one document from the session's client and instruments.</summary>
	public class ReportSelectionTests
	{
		[Fact]
		public void TickedReportsOfTheSelectionArePreviewedFromTheSessionsClient()
		{
			using (new FacadeTestData())
			using (var session = FacadeV01.CreateSession())
			{
				ViewFactory.Register();
				var context = new SapphireContext { SessionFactory = () => session };
				// with no client (the program as it starts), the audiogram report offered and ticked prints its section
				using (var dialog = PresenterProvider.CreateAndInitializePresenter<ReportSelectionDialogPresenter>("ReportSelectionDialogPresenter", context))
				{
					Assert.Equal(new[] { "RPT_NOAH_AUDIOGRAM" }, dialog.selmReportSelector.SelectedItems.Select(i => i.Id));
					Assert.Empty(Preview(dialog).Sections.Single(section => section.Title == "RPT_NOAH_AUDIOGRAM").Lines);
				}
				var client = session.OfficeSessionManager.NewClient();
				client.FirstName.Value = "Anna";
				client.LastName.Value = "Berg";
				session.OfficeSessionManager.SaveClient();
				Assert.True(session.Detection.Data.Start(ProgrammingChannel.Undefined));
				session.Data.StartFitting();
				using (var dialog = PresenterProvider.CreateAndInitializePresenter<ReportSelectionDialogPresenter>("ReportSelectionDialogPresenter", context))
				{
					// The set for all families, with its ticked reports (the preview button's steps: it is disabled without a printer).
					Assert.Equal(new[] { "RPT_FITTING", "RPT_NOAH_AUDIOGRAM" }, dialog.selmReportSelector.SelectedItems.Select(i => i.Id));
					// and shows them ticked
					var list = (CheckedListBox)dialog.selmReportSelector;
					Assert.True(list.GetItemChecked(0) && list.GetItemChecked(1));
					var document = Preview(dialog);

					// each ticked report prints its section, the audiogram's too for a client without one
					Assert.Equal(new[] { "RPT_FITTING", "LBL_HEARING_INSTRUMENTS", "RPT_NOAH_AUDIOGRAM" }, document.Sections.Select(section => section.Title));
					var lines = document.Sections.SelectMany(section => section.Lines).ToList();
					Assert.Contains("FirstName: Anna", lines);
					Assert.Contains("LastName: Berg", lines);
					Assert.Equal(2, document.Sections.Single(section => section.Title == "LBL_HEARING_INSTRUMENTS").Lines.Count);
					Assert.Equal(new[] { "Client: Anna Berg" }, document.Sections.Single(section => section.Title == "RPT_NOAH_AUDIOGRAM").Lines);
				}
			}
		}

		/// <summary>The document of the reports ticked in the dialog, as its preview lays it out.</summary>
		static ReportDocument Preview(ReportSelectionDialogPresenter dialog)
		{
			ReportDocument document = null;
			using (var timer = new Timer { Interval = 50 })
			using (var container = (IReportContainer)PresenterProvider.CreatePresenter<BasePresenter>("ReportContainer", dialog))
			{
				foreach (var item in dialog.selmReportSelector.SelectedItems)
					container.Add((IReport)PresenterProvider.CreatePresenter<BasePresenter>(ReportConfiguration.Instance().ReportsByToken[item.Token.Value].ClassName, dialog));
				timer.Tick += (s, e) =>
				{
					// the message the preview shows when no printer lays out its pages is closed, as a user does
					foreach (var box in Application.OpenForms.OfType<Form>().Where(f => f.Visible && !(f is PrintPreviewDialog)).ToList()) box.Close();
					var preview = Application.OpenForms.OfType<PrintPreviewDialog>().FirstOrDefault();
					if (preview == null) return;
					document = (ReportDocument)preview.Document;
					preview.Close();
				};
				timer.Start();
				container.ShowPagedPreviewDialog();
			}
			return document;
		}
	}
}
