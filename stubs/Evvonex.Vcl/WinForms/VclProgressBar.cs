// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a ProgressBar behind IProgress and IEasyFitLevelBar (the target is the bar's tag line).
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclProgressBar : ProgressBar, IProgress, IEasyFitLevelBar
	{
		private int _target;
		public VclProgressBar() { Width = 200; }
		public string Id => Name;
		public new int Value { get { return base.Value; } set { base.Value = System.Math.Max(Minimum, System.Math.Min(Maximum, value)); } }
		double IProgress.Value { get { return Value; } set { Value = (int)System.Math.Round(value); } }
		public int Target { get { return _target; } set { _target = value; Invalidate(); } }
	}
}
