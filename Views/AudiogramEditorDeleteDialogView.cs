// The view of the dialog that deletes audiogram data; its title is the curve to delete: the generic view plus what the presenter asks of it.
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
	public class AudiogramEditorDeleteDialogView : GenericView, IAudiogramEditorDeleteDialogView
	{
		public AudiogramEditorDeleteDialogView(Presenter presenter) : base(presenter) { }
		public void Configure(params object[] arguments) => Token = arguments.Length > 1 && arguments[1] is Token title ? title : Token;
	}
}
