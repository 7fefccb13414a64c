// Stand-in for Evvonex.AudioGraph.Common.IAudioGraph of the audio-graph library (a plain drawing of curves): a graph of curves over frequency.
using System;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.AudioGraph.Common
{
	public interface IAudioGraph : IControl
	{
		Sides Side { get; set; }
		GraphType GraphType { get; set; }
		DisplayState DisplayState { get; set; }
		VAxisAlign VerticalAxisAlignment { get; set; }
		double MinY { get; set; }
		double MaxY { get; set; }
		bool IsDisposed { get; }
		bool IsShowCrosshairs { get; set; }
		bool IsMouseInGridArea { get; }
		bool IsTestBoxMeasurement { get; set; }
		bool IsGraphMessageVisible { get; set; }
		GraphSelection GraphSelection { get; set; }
		/// <summary>The source band of frequency compression (start and end frequency).</summary>
		double[] FrequencyCompressionSourceData { get; set; }
		/// <summary>The target band of frequency compression (start, end frequency and the target's number).</summary>
		double[] FrequencyCompressionTargetData { get; set; }
		Token? GraphTitleToken { get; set; }
		Token? SubTitleToken { get; set; }
		Token? GraphMessageToken { get; set; }
		Token? ProgramToken { get; set; }
		Token? InputSignalTypeToken { get; set; }
		Token? XAxisTitleToken { get; set; }
		Token? XAxisUnitToken { get; set; }
		Token? YAxisTitleToken { get; set; }
		Token? YAxisUnitToken { get; set; }
		Token? UnitHzToken { get; set; }
		Token? UnitKHzToken { get; set; }
		Token? UnitKToken { get; set; }
		Token? FrequencyRegion1ToolTipToken { get; set; }
		Token? FrequencyRegion2ToolTipToken { get; set; }
		event EventHandler<MouseClickPresenterEventArgs> Click;
		event EventHandler<MouseMovePresenterEventArgs> MouseMove;
		IAudioCurve AddCurve(CurveAttributes attributes, double[] xValues, double[] yValues, bool interactive = false, float offset = 0f);
		void RemoveCurve(CurveAttributes attributes);
		void RemoveAllCurves();
		void InitializeCrosshairs(float frequency, float level);
		void MoveCrosshairsTo(double frequency, double level);
		void MoveGridPointSelectionTo(double frequency, double level);
		void Translate();
		bool Focus();
	}
}
