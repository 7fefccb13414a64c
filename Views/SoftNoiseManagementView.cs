// The view of the soft-noise management of a side: the generic view plus what the presenter asks of it.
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
	public class SoftNoiseManagementView : GenericView, ISoftNoiseManagement
	{
		/// <summary>The soft noise management choice holds three entries, the buttons btnSoftNoiseManagement0..2; the presenter gives them the states' ids and hides those it does not need. Choosing an entry selects its button; a click on a button chooses its entry.</summary>
		public SoftNoiseManagementView(Presenter presenter) : base(presenter)
		{
			var choice = (ISelectOne)FindControl("sel1SoftNoiseManagement");
			string[] tokens = { "LBL_SNM_OFF", "LBL_SNM_MILD", "LBL_SNM_STRONG" };
			for (int i = 0; i < tokens.Length; i++)
			{
				var button = (StateButton)FindControl("btnSoftNoiseManagement" + i);
				button.Id = tokens[i];
				button.Token = new Token(tokens[i]);
				button.AutoCheck = false;
				button.Click += (s, e) => choice.SelectedItem = button;
				choice.Items.Add(button);
			}
		}
		public Side Side { get; set; }
		protected override Control CreateControl(Type controlInterface, string name) => name.StartsWith("btnSoftNoiseManagement") ? new StateButton { Name = name } : base.CreateControl(controlInterface, name);

		/// <summary>A button that is an entry of the choice: its id is the entry's.</summary>
		private class StateButton : VclCheckBox, IBool, ISelectItem
		{
			public new string Id { get; set; }
			public bool IsDefault { get; set; }
			public override string ToString() => Text;
		}
	}
}
