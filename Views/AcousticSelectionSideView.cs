// The view of the acoustic options of a side: the info and recommendation of each option as text.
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
	public class AcousticSelectionSideView : GenericView, IAcousticSelectionSideView
	{
		public AcousticSelectionSideView(Presenter presenter) : base(presenter) { }
		private readonly ToolTip _toolTip = new ToolTip();
		/// <summary>
		/// Only labels that are WinForms controls get a tooltip; a null token passes null text to
		/// SetToolTip.
		/// </summary>
		public void SetInfoToken(ILabel label, Token? info) { if (label is Control control) _toolTip.SetToolTip(control, info?.Text); }
		/// <summary>
		/// Replaces the row's text, so it must come before SetRecommendationRating, which appends
		/// to it. A non-editable option also gets " (LBL_READ_ONLY)".
		/// </summary>
		public void SetRecommendationType(int option, Side side, AcousticRecommendationType type, bool isEditable) => Row(option).Text = side + " " + option + ": " + type + (isEditable ? "" : " (LBL_READ_ONLY)");
		public void SetRecommendationRating(int option, Side side, int state, object rating) => Row(option).Text += " " + state + "=" + rating;
		private Label Row(int option)
		{
			// Labels are added to the "Recommendations" host until index option exists, so option
			// 2 on an empty host adds labels 0, 1 and 2.
			Control host = GetHost("Recommendations");
			while (host.Controls.Count <= option) host.Controls.Add(new Label { AutoSize = true });
			return (Label)host.Controls[option];
		}
	}
}
