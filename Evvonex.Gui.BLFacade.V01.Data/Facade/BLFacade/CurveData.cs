// The facade's curves are the audio graph's CurveData (frequencies in XValues, values in YValues), the type the presenters draw.
global using CurveData = Evvonex.AudioGraph.Common.CurveData;
