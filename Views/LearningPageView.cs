// The view of the data-learning page: the generic view plus what the presenter asks of it.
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
	public class LearningPageView : GenericView, ILearningPageView
	{
		public LearningPageView(Presenter presenter) : base(presenter) { }
		public object LearningActiveInfo { get { return Text; } set { Text = value?.ToString(); } }
		public event EventHandler ViewTranslation;
		public void Translate() => ViewTranslation?.Invoke(this, EventArgs.Empty);
	}
}
