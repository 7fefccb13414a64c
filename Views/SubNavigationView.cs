// The tabs of a state's pages: the generic view plus what the presenter asks of it.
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
	public class SubNavigationView : GenericView, ISubNavigationView
	{
		public SubNavigationView(Presenter presenter) : base(presenter) { }
		public void AddPage(Token title, Token? toolTip) => GetHost("Pages").Controls.Add(new Label { Name = title.Id, Text = title.Text, AutoSize = true });
		public void RemovePage(Token title) => GetHost("Pages").Controls.RemoveByKey(title.Id);
		public void ConfirmPageChanged() => PerformLayout();
	}
}
