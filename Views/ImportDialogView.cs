// The view of the client import: the export view, and the last client listed marked as already in the database.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class ImportDialogView : ImportExportDialogView, IImportDialogView
	{
		public ImportDialogView(Presenter presenter) : base(presenter) { }
		public int ConflictCount { get; private set; }
		/// <summary>Marks the entry listed last (the client just listed) as a client the office already holds: a further column says so.</summary>
		public void MarkLastItemAsConflict()
		{
			ConflictCount++;
			var list = (ISelectMany)FindControl("selmListClients");
			var last = (Item)list.Items[list.Items.Count - 1];
			last.SubItems.Add(new Item(new Token("LBL_CM_CLIENT_EXISTS")));
			list.Items[list.Items.Count - 1] = last;
		}
	}
}
