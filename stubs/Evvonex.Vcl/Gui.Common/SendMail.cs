// Stand-in for Evvonex.Gui.Common.SendMail of the GUI framework: writes an e-mail in the user's mail program (a mailto: link).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Evvonex.Common;

namespace Evvonex.Gui.Common
{
	public class SendMail
	{
		private readonly List<string> _to = new List<string>();

		public void AddRecipientTo(string address) => _to.Add(address);

		/// <summary>Opens the mail; 1 when the mail program was started, 0 when not.</summary>
		public int SendMailPopup(string subject, string body)
		{
			string link = "mailto:" + string.Join(",", _to) + "?subject=" + Uri.EscapeDataString(subject ?? "") + "&body=" + Uri.EscapeDataString(body ?? "");
			try
			{
				Process.Start(link);
				return 1;
			}
			catch (Exception ex)
			{
				Log.Warning(ex, "SendMail: no mail program");
				return 0;
			}
		}
	}
}
