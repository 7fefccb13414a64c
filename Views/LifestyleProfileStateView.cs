// The view of the lifestyle profile with its picture list: the generic view plus what the presenter asks of it.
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
	public class LifestyleProfileStateView : GenericView, ILifestyleProfileStateView
	{
		public LifestyleProfileStateView(Presenter presenter) : base(presenter) { }
		/// <summary>Sets up the picture list: one entry per lifestyle priority (the first argument, their count).</summary>
		public void Configure(params object[] arguments)
		{
			if (arguments.Length == 0 || !(arguments[0] is int count) || !(FindControl("sel1LifestylePictures") is ISelectOne pictures)) return;
			for (int index = pictures.Items.Count; index < count; index++) pictures.Items.Add(new Item("Picture" + index, null));
		}
		/// <summary>Shows the picture and texts of one lifestyle entry.</summary>
		public void UpdatePictureListItem(int index, Image image, object description, object note)
		{
			Control host = GetHost("PictureList");
			while (host.Controls.Count <= index) host.Controls.Add(new Label { AutoSize = true, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleRight });
			var label = (Label)host.Controls[index];
			label.Image = image;
			label.Text = (description as Token?)?.Text ?? description?.ToString() ?? "";
			if (note != null) label.Text += " (" + ((note as Token?)?.Text ?? note) + ")";
		}
	}
}
