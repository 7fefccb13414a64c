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

		/// <summary>Opens the mail; 0 when the mail program was started, 1 (a failure, as its caller reads it) when not.</summary>
		public int SendMailPopup(string subject, string body)
		{
			string link = "mailto:" + string.Join(",", _to) + "?subject=" + Uri.EscapeDataString(subject ?? "") + "&body=" + Uri.EscapeDataString(body ?? "");
			try
			{
				Process.Start(link);
				return 0;
			}
			catch (Exception ex)
			{
				Log.Warning(ex, "SendMail: no mail program");
				return 1;
			}
		}
	}
}
