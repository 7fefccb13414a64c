// The view of the client import and export dialogs: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class ImportExportDialogView : GenericView, IBaseImportExportDialogView
	{
		/// <summary>The client list is wide enough for each client's columns (number, names, birthday and a mark).</summary>
		public ImportExportDialogView(Presenter presenter) : base(presenter) => ((Control)FindControl("selmListClients")).Width = 500;
		/// <summary>The file the user picked last; BrowseForFile asks for it, unless one is typed into the path box.</summary>
		public string FileName { get; set; }
		public void SetupViewContainer() { }
		public void BrowseForFile()
		{
			Control path = Controls.Find("txtFilePath", true)[0];
			if (path.Text.Length > 0) { FileName = path.Text; return; }
			using (var dialog = new OpenFileDialog { Filter = "NHA|*.nha|*|*.*", CheckFileExists = false })
				if (dialog.ShowDialog(FindForm()) == System.Windows.Forms.DialogResult.OK) FileName = path.Text = dialog.FileName;
		}
	}
}
