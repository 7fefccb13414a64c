// The view of the program linking: the generic view plus what the presenter asks of it.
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
	public class ProgramLinkingView : GenericView, IProgramLinking
	{
		/// <summary>The program choice holds one entry per program button (five); the buttons are the choice: a click chooses
		/// its entry, and the entry chosen is the one button pressed.</summary>
		public ProgramLinkingView(Presenter presenter) : base(presenter)
		{
			AddItems("sel1Program", "btnProgram1", "btnProgram2", "btnProgram3", "btnProgram4", "btnProgram5");
			var choice = (ComboBox)FindControl("sel1Program");
			var buttons = new List<CheckBox>();
			for (int i = 1; i <= 5; i++) buttons.Add((CheckBox)FindControl("btnProgram" + i));
			foreach (CheckBox button in buttons)
			{
				button.AutoCheck = false;
				button.Click += (s, e) => choice.SelectedIndex = buttons.IndexOf(button);
			}
			choice.SelectedIndexChanged += (s, e) => { for (int i = 0; i < buttons.Count; i++) buttons[i].Checked = i == choice.SelectedIndex; };
		}
		public int MaximumPageButtonCount { get; set; }
	}
}
