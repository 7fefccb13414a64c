// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a plain drawing behind IChart: bars or a line of its named values between the Y range.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclChart : Panel, IChart
	{
		public VclChart() { Size = new Size(320, 200); BackColor = Color.White; DoubleBuffered = true; }
		public string Id => Name;
		public ChartType Type { get; set; }
		public IDictionary<string, double> Points { get; } = new Dictionary<string, double>();
		public string TitleText { get; set; }
		public string YAxisFormatString { get; set; }
		public string ToolTipFormatString { get; set; }
		public double YRangeMinimum { get; set; }
		public double YRangeMaximum { get; set; } = 100;
		public double YTickmarkInterval { get; set; }
		public IList<string> YLabels { get; set; }
		public event EventHandler<EventArgsWithResult<string, int>> GetToolTipText;

		/// <summary>The tool tip of a point: asked from the handlers, else the point's name and value.</summary>
		public string ToolTipOf(int index)
		{
			var e = new EventArgsWithResult<string, int>(index);
			GetToolTipText?.Invoke(this, e);
			return e.Result ?? (index >= 0 && index < Points.Count ? Points.Keys.ElementAt(index) + ": " + Points.Values.ElementAt(index) : null);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var area = new Rectangle(30, 20, Math.Max(1, Width - 40), Math.Max(1, Height - 40));
			e.Graphics.DrawString(TitleText ?? "", Font, Brushes.Black, 2, 2);
			e.Graphics.DrawRectangle(Pens.Gray, area);
			if (Points.Count == 0) return;
			double range = Math.Max(1e-9, YRangeMaximum - YRangeMinimum);
			float step = area.Width / (float)Points.Count;
			var tops = Points.Values.Select((v, i) => new PointF(area.Left + step * (i + 0.5f),
				area.Bottom - (float)(area.Height * (Math.Min(YRangeMaximum, Math.Max(YRangeMinimum, v)) - YRangeMinimum) / range))).ToArray();
			if (Type == ChartType.LineChart) { if (tops.Length > 1) e.Graphics.DrawLines(Pens.Blue, tops); }
			else foreach (var p in tops) e.Graphics.FillRectangle(Brushes.SteelBlue, p.X - step / 3, p.Y, step * 2 / 3, area.Bottom - p.Y);
		}
	}
}
