// The tabs of a state's pages: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Linq;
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
		/// <summary>A page is an entry of the presenter's page choice.</summary>
		public void AddPage(Token title, Token? toolTip) => Pages?.Items.Add(new Evvonex.Vcl.Common.Item(title));
		public void RemovePage(Token title)
		{
			var page = Pages?.Items.FirstOrDefault(item => item.Id == title.Id);
			if (page != null) Pages.Items.Remove(page);
		}
		private Evvonex.Vcl.Common.ISelectBase Pages => FindControl("selectOneController") as Evvonex.Vcl.Common.ISelectBase;
		public void ConfirmPageChanged() => PerformLayout();
	}
}
