// Stand-in for the audio-graph control of the audio-graph library (a plain drawing of curves): a WinForms control that draws its curves on a logarithmic frequency axis (125 Hz to 8 kHz) against the level range, with the titles of its tokens; mouse clicks and moves are reported in frequency and level.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.AudioGraph.Common
{
	public class AudioGraphControl : UserControl, IAudioGraph
	{
		private const double MinFrequency = 125, MaxFrequency = 8000;
		private readonly List<AudioCurve> _curves = new List<AudioCurve>();

		private sealed class AudioCurve : IAudioCurve
		{
			public CurveAttributes Attributes { get; set; }
			public CurveData Data { get; set; }
			public bool Visible { get; set; } = true;
		}
		private PointF? _crosshairs;
		private double _minY = -10, _maxY = 120;

		public AudioGraphControl()
		{
			Size = new Size(320, 240);
			DoubleBuffered = true;
			BackColor = System.Drawing.Color.White;
			base.MouseClick += (s, e) => Click?.Invoke(this, new MouseClickPresenterEventArgs(
				e.Button == System.Windows.Forms.MouseButtons.Left ? Vcl.Common.MouseButtons.Left : Vcl.Common.MouseButtons.MiddleRight, ToFrequency(e.X), ToLevel(e.Y)));
			base.MouseMove += (s, e) => MouseMove?.Invoke(this, new MouseMovePresenterEventArgs(Side.ToSide(), ToFrequency(e.X), ToLevel(e.Y)));
		}

		public string Id => Name;
		public Sides Side { get; set; }
		public GraphType GraphType { get; set; }
		public DisplayState DisplayState { get; set; }
		public VAxisAlign VerticalAxisAlignment { get; set; }
		public double MinY { get { return _minY; } set { _minY = value; Invalidate(); } }
		public double MaxY { get { return _maxY; } set { _maxY = value; Invalidate(); } }
		public bool IsShowCrosshairs { get; set; }
		public bool IsMouseInGridArea => PlotArea.Contains(PointToClient(Cursor.Position));
		public bool IsTestBoxMeasurement { get; set; }
		public bool IsGraphMessageVisible { get; set; }
		public GraphSelection GraphSelection { get; set; }
		public double[] FrequencyCompressionSourceData { get; set; }
		public double[] FrequencyCompressionTargetData { get; set; }
		public Token? GraphTitleToken { get; set; }
		public Token? SubTitleToken { get; set; }
		public Token? GraphMessageToken { get; set; }
		public Token? ProgramToken { get; set; }
		public Token? InputSignalTypeToken { get; set; }
		public Token? XAxisTitleToken { get; set; }
		public Token? XAxisUnitToken { get; set; }
		public Token? YAxisTitleToken { get; set; }
		public Token? YAxisUnitToken { get; set; }
		public Token? UnitHzToken { get; set; }
		public Token? UnitKHzToken { get; set; }
		public Token? UnitKToken { get; set; }
		public Token? FrequencyRegion1ToolTipToken { get; set; }
		public Token? FrequencyRegion2ToolTipToken { get; set; }
		public new event EventHandler<MouseClickPresenterEventArgs> Click;
		public new event EventHandler<MouseMovePresenterEventArgs> MouseMove;

		/// <summary>The curves shown, in the order they were added.</summary>
		public IEnumerable<IAudioCurve> Curves => _curves;

		public IAudioCurve AddCurve(CurveAttributes attributes, double[] xValues, double[] yValues, bool interactive = false, float offset = 0f)
		{
			RemoveCurve(attributes);
			double[] y = (yValues ?? new double[0]).Select(v => v + offset).ToArray();
			var curve = new AudioCurve { Attributes = attributes, Data = new CurveData(xValues, y) };
			_curves.Add(curve);
			Invalidate();
			return curve;
		}

		public void RemoveCurve(CurveAttributes attributes) { _curves.RemoveAll(c => c.Attributes == attributes); Invalidate(); }
		public void RemoveAllCurves() { _curves.Clear(); Invalidate(); }
		public void InitializeCrosshairs(float frequency, float level) => MoveCrosshairsTo(frequency, level);
		public void MoveCrosshairsTo(double frequency, double level) { _crosshairs = new PointF((float)frequency, (float)level); Invalidate(); }
		public void MoveGridPointSelectionTo(double frequency, double level) => MoveCrosshairsTo(frequency, level);
		public void Translate() => Invalidate();
		public new bool Focus() => base.Focus();

		private Rectangle PlotArea => new Rectangle(40, 24, Math.Max(1, Width - 50), Math.Max(1, Height - 48));

		private float ToX(double frequency)
		{
			double f = Math.Max(MinFrequency / 2, frequency);
			return PlotArea.Left + (float)(PlotArea.Width * Math.Log(f / MinFrequency) / Math.Log(MaxFrequency / MinFrequency));
		}

		private float ToY(double level) => PlotArea.Top + (float)(PlotArea.Height * (level - MinY) / Math.Max(1e-9, MaxY - MinY));
		private double ToFrequency(int x) => MinFrequency * Math.Pow(MaxFrequency / MinFrequency, (x - PlotArea.Left) / (double)PlotArea.Width);
		private double ToLevel(int y) => MinY + (y - PlotArea.Top) * (MaxY - MinY) / PlotArea.Height;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle area = PlotArea;
			g.DrawRectangle(Pens.Gray, area);
			foreach (double f in new double[] { 250, 500, 1000, 2000, 4000 })
				g.DrawLine(Pens.LightGray, ToX(f), area.Top, ToX(f), area.Bottom);
			g.DrawString(GraphTitleToken?.Text ?? "", Font, Brushes.Black, 2, 2);
			g.DrawString(YAxisUnitToken?.Text ?? "", Font, Brushes.Black, 2, area.Top);
			g.DrawString(XAxisUnitToken?.Text ?? "", Font, Brushes.Black, area.Right - 40, area.Bottom + 2);
			if (IsGraphMessageVisible) g.DrawString(GraphMessageToken?.Text ?? "", Font, Brushes.DarkRed, area.Left + 4, area.Top + 4);
			var colors = new[] { System.Drawing.Color.Red, System.Drawing.Color.Blue, System.Drawing.Color.Green, System.Drawing.Color.DarkOrange, System.Drawing.Color.Purple };
			int index = 0;
			foreach (var curve in _curves.Where(c => c.Visible))
			{
				using (var pen = new Pen(colors[index++ % colors.Length], 2))
				{
					var points = curve.Data.XValues.Zip(curve.Data.YValues, (x, y) => new PointF(ToX(x), ToY(y))).ToArray();
					if (points.Length > 1) g.DrawLines(pen, points);
					if (curve.Attributes.Symbol != AudioSymbol.None || points.Length == 1)
						foreach (var p in points) g.DrawEllipse(pen, p.X - 3, p.Y - 3, 6, 6);
				}
			}
			if (_crosshairs.HasValue && IsShowCrosshairs)
			{
				float x = ToX(_crosshairs.Value.X), y = ToY(_crosshairs.Value.Y);
				g.DrawLine(Pens.Black, x, area.Top, x, area.Bottom);
				g.DrawLine(Pens.Black, area.Left, y, area.Right, y);
			}
		}
	}
}
