/*
 * Modal message-box presenter with one message label and three buttons. The buttons start disabled
 * and share a single OnClick handler. Icon forwards to the view when it implements
 * IMessageBoxDialog.
 */
using System;

using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	#region Setup

	public class MessageBoxDialogPresenter : BaseModalDialogPresenter
	{
		public ILabel lblMessage;

		public ITrigger btnButton1;
		public ITrigger btnButton2;
		public ITrigger btnButton3;

		protected override void DoInitialize()
		{
			base.DoInitialize();

			btnButton1.Enabled = false;
			btnButton2.Enabled = false;
			btnButton3.Enabled = false;

			btnButton1.Click += new EventHandler(OnClick);
			btnButton2.Click += new EventHandler(OnClick);
			btnButton3.Click += new EventHandler(OnClick);
		}

		#endregion

		#region Properties

		public Views.V01.Types.MessageBoxIcon Icon
		{
			get
			{
				Views.V01.Types.IMessageBoxDialog md = View as Views.V01.Types.IMessageBoxDialog;
				// A view without that interface reports the default icon and silently ignores any
				// set.
				return md == null ? default(Views.V01.Types.MessageBoxIcon) : md.Icon;
			}
			set
			{
				Views.V01.Types.IMessageBoxDialog md = View as Views.V01.Types.IMessageBoxDialog;
				if (md != null)
				{
					md.Icon = value;
				}
			}
		}

		#endregion
	}
}
