/*
 * Exposes the REM data of one type on one side: the source choice, the measurement condition, the
 * predicted and client-specific curves, and the editable level values. It borrows the editor and
 * the shared frequency and level caches from the session's RemDataData, and subscribes to that
 * object's Changed event, which drops the two value snapshots and calls RaiseChanged. Curves and
 * most scalar values are queried from the editor on each read; only the condition list and the
 * value snapshots are cached. Client-specific levels are edited through the nested RemDataValues,
 * which writes each change to the editor and mirrors it in its own map.
 */
using System;
using System.Collections.Generic;
using Evvonex.Audiology;
using Evvonex.Basetype;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class RemDataTypeSideData : BaseData, IRemDataTypeSideData
    {
        private readonly RemDataData _remDataData;
        private readonly RemDataType _type;
        private readonly Side _side;

        /// <summary>
        /// Snapshots are built on first read and dropped on every RemDataData change; the condition
        /// list below is never dropped.
        /// </summary>
        private RemDataValues _valuesPredicted;
        private RemDataValues _valuesClientSpecific;
        private IList<ERemCondition> _blMeasurementConditions;


        internal RemDataTypeSideData(SessionNode session, RemDataType type, Side side) :
            base(session)
        {
            _type = type;
            _side = side;
            // The cast assumes the session's RemData node holds a RemDataData, whose editor and
            // caches are shared by every type-and-side instance.
            _remDataData = (RemDataData)session.Client.RemData.Data;
            _remDataData.Changed += RemDataData_Changed;
        }

        protected override void DoDisposeManagedResources()
        {
            _remDataData.Changed -= RemDataData_Changed;
            base.DoDisposeManagedResources();
        }


        public RemDataType Type
        {
            get { return _type; }
        }

        public Side Side
        {
            get { return _side; }
        }

        public RemDataSource Source
        {
            get
            {
                ThrowIfDisposed();
                var source = BlRemDataEditor.GetRemDataSource(Type, Side);
                Log.DebugDetails("RemDataTypeSideData_{0}_{1}.Source: {2}", _type, _side, source);
                return source;
            }
            set
            {
                ThrowIfDisposed();
                // The new value is compared with the editor's current source, so setting the same
                // value makes no editor call and raises nothing.
                if (value != Source)
                {
                    using (GetUpdater())
                    {
                        BlRemDataEditor.SetRemDataSource(Type, Side, value);
                        RaiseChanged();
                    }
                }
            }
        }

        public IList<Token> MeasurementConditions
        {
            get
            {
                // A new list is built on each read. Each condition's enum name serves as its
                // translation token, in the same order as BlMeasurementConditions.
                var ret = new List<Token>();
                foreach (ERemCondition condition in BlMeasurementConditions)
                {
                    ret.Add(TranslationHelper.GetToken(condition.ToString()));
                }
                return ret;
            }
        }

        public int MeasuredMeasurementConditionIndex
        {
            get
            {
                // Yields -1 when the editor's current condition is not in the available list.
                return BlMeasurementConditions.IndexOf(BlRemDataEditor.GetMeasurementCondition(Type, Side));
            }
            set
            {
                // The index goes straight into the list, so any value outside 0 to count-1 throws
                // from the list indexer. Unlike the Source setter, no RaiseChanged follows this
                // change.
                if (value != MeasuredMeasurementConditionIndex)
                {
                    BlRemDataEditor.SetMeasurementCondition(Type, Side, BlMeasurementConditions[value]);
                }
            }
        }

        public Token PredictedMeasurementCondition
        {
            get
            {
                ERemCondition condition = BlRemDataEditor.GetPredictedMeasurementCondition(Type, Side);
                return TranslationHelper.GetToken(condition.ToString());
            }
        }

        public string ClientSpecificRemDataModificationDate
        {
            get
            {
                ThrowIfDisposed();
                return Convert.Date(BlRemDataEditor.GetClientSpecificRemDataModificationDate(Type, Side));
            }
        }

        public IList<double> Frequencies
        {
            get
            {
                ThrowIfDisposed();
                return _remDataData.Frequencies;
            }
        }

        public IList<double> RequiredFrequencies
        {
            get
            {
                ThrowIfDisposed();
                // A new array of four fixed frequencies is returned on every read, whatever the
                // type, the side or the editor's editable list.
                return new[] { 500.0, 1000.0, 2000.0, 4000.0 };
            }
        }

        /// <summary>
        /// Minimum and maximum levels come from RemDataData's cache, while the two range values
        /// below are read from the editor on every call.
        /// </summary>
        public double MinimumLevel
        {
            get
            {
                ThrowIfDisposed();
                return _remDataData.MinimumLevel;
            }
        }

        public double MaximumLevel
        {
            get
            {
                ThrowIfDisposed();
                return _remDataData.MaximumLevel;
            }
        }

        public double MinimumRangeValue
        {
            get
            {
                ThrowIfDisposed();
                return BlRemDataEditor.GetLevelRangeMin();
            }
        }

        public double MaximumRangeValue
        {
            get
            {
                ThrowIfDisposed();
                return BlRemDataEditor.GetLevelRangeMax();
            }
        }

        public IRemDataValuesConst ValuesPredicted
        {
            get
            {
                ThrowIfDisposed();
                // The snapshot is taken once and returned until RemDataData's Changed event clears
                // it. Reads after an edit therefore return the same object, and the indexer keeps
                // that object up to date.
                if (_valuesPredicted == null)
                {
                    _valuesPredicted = new RemDataValues(this, RemDataSource.Predicted);
                }
                Log.DebugDetails("RemDataTypeSideData_{0}_{1}.ValuesPredicted: {2}", _type, _side, _valuesPredicted);
                return _valuesPredicted;
            }
        }

        public IRemDataValues ValuesClientSpecific
        {
            get
            {
                ThrowIfDisposed();
                if (_valuesClientSpecific == null)
                {
                    _valuesClientSpecific = new RemDataValues(this, RemDataSource.ClientSpecific);
                }
                Log.DebugDetails("RemDataTypeSideData_{0}_{1}.ValuesClientSpecific: {2}", _type, _side,
                    _valuesClientSpecific);
                return _valuesClientSpecific;
            }
        }

        public CurveData CurvePredicted
        {
            get
            {
                ThrowIfDisposed();
                // Curves are fetched anew on every read, and the business-layer curve is disposed
                // once it has been converted.
                using (ICurve blCurve = _remDataData.BlRemDataEditor.GetRemData(_type, _side,
                    ERemDataSource.Predicted))
                {
                    CurveData curveData = Convert.Curve(blCurve);
                    Log.DebugDetails("RemDataTypeSideData_{0}_{1}.CurvePredicted: {2}", _type, _side, curveData);
                    return curveData;
                }
            }
        }

        public CurveData CurveClientSpecific
        {
            get
            {
                ThrowIfDisposed();
                using (ICurve blCurve = _remDataData.BlRemDataEditor.GetRemData(_type, _side,
                    ERemDataSource.ClientSpecific))
                {
                    CurveData curveData = Convert.Curve(blCurve);
                    Log.DebugDetails("RemDataTypeSideData_{0}_{1}.CurveClientSpecific: {2}", _type, _side, curveData);
                    return curveData;
                }
            }
        }

        public bool DataAreValid
        {
            get
            {
                ThrowIfDisposed();
                // The editor is asked without a type or side, so every instance sharing this
                // editor gets the same answer.
                bool valid = _remDataData.BlRemDataEditor.AreRemDataValid();
                Log.DebugDetails("RemDataTypeSideData_{0}_{1}.DataAreValid: {2}", _type, _side, valid);
                return valid;
            }
        }

        private IRemDataEditor BlRemDataEditor
        {
            get { return _remDataData.BlRemDataEditor; }
        }


        private void RemDataData_Changed(object sender, EventArgs e)
        {
            // Snapshots are dropped before RaiseChanged so that listeners reading ValuesPredicted
            // or ValuesClientSpecific get fresh data.
            _valuesPredicted = null;
            _valuesClientSpecific = null;

            using (Log.GetIndenter(Log.TraceLevel.Details, "RemDataTypeSideData.RemDataData_Changed()"))
            {
                RaiseChanged();
            }
        }

        private IList<ERemCondition> BlMeasurementConditions
        {
            get
            {
                // Filled once for this Type from the editor's available conditions and kept for
                // the lifetime of the instance.
                if (_blMeasurementConditions == null)
                {
                    _blMeasurementConditions = new List<ERemCondition>();
                    int count = BlRemDataEditor.GetAvailableMeasurementConditionCount(Type);
                    for (int i = 0; i < count; i++)
                    {
                        _blMeasurementConditions.Add(BlRemDataEditor.GetAvailableMeasurementCondition(Type, i));
                    }
                }
                return _blMeasurementConditions;
            }
        }


        /// <summary>
        /// Snapshot of one curve as a frequency-to-level map, taken at construction. Writes go to
        /// the editor, and to the snapshot once the editor takes them.
        /// </summary>
        private class RemDataValues : IRemDataValues
        {
            private readonly RemDataTypeSideData _data;
            private readonly RemDataSource _source;
            private readonly Dictionary<double, double> _values;

            public RemDataValues(RemDataTypeSideData data, RemDataSource source)
            {
                _values = new Dictionary<double, double>();
                _data = data;
                _source = source;

                // Each curve point becomes one map entry keyed by its frequency; if a frequency
                // appears twice, the value at the later index wins. The curve is disposed once the
                // copy is done.
                using (ICurve blRemData = _data.BlRemDataEditor.GetRemData(data.Type, data.Side, source))
                {
                    for (int i = 0; i < blRemData.Count(); i++)
                    {
                        _values[blRemData.GetFrequency(i)] = blRemData.GetValue(i);
                    }
                }
            }


            public double? this[double frequency]
            {
                get
                {
                    // A frequency that is absent from the snapshot yields null rather than an
                    // error.
                    if (_values.ContainsKey(frequency))
                    {
                        return _values[frequency];
                    }
                    else
                    {
                        return null;
                    }
                }

                set
                {
                    // Only client-specific values can be written; the predicted snapshot throws on
                    // any write.
                    if (_source != RemDataSource.ClientSpecific)
                    {
                        throw new ApplicationException(
                            String.Format("RemDataTypeSideData: {0} RemData cannot be changed!", _source));
                    }

                    // The frequency must exactly match an entry of the shared editable Frequencies
                    // list, because Contains compares doubles for equality. For example, 1000.0
                    // passes if it is listed, while 999.9 throws IndexOutOfRangeException.
                    if (_data.Frequencies.Contains(frequency))
                    {
                        if (value != null)
                        {
                            // The local map takes the level only when the editor accepts it;
                            // otherwise RaiseChanged prompts listeners to reload.
                            if (_data.BlRemDataEditor.SetClientSpecificRemDataLevel(_data.Type, _data.Side, frequency,
                                value.Value))
                            {
                                _values[frequency] = value.Value;
                            }
                            else
                            {
                                _data.RaiseChanged();
                            }
                        }
                        else
                        {
                            // A null value removes the level from the map first and then from the
                            // editor.
                            _values.Remove(frequency);
                            _data.BlRemDataEditor.DeleteClientSpecificRemDataLevel(_data.Type, _data.Side, frequency);
                        }
                    }
                    else
                    {
                        throw new IndexOutOfRangeException(String.Format(
                            "RemDataTypeSideData: Frequency {0} not in the Frequencies list!", frequency));
                    }
                }
            }

            /// <summary>
            /// Returns the live map itself, so changes made through it skip the editor.
            /// </summary>
            public Dictionary<double, double> Values
            {
                get { return _values; }
            }

            public IEnumerator<KeyValuePair<double, double>> GetEnumerator()
            {
                return _values.GetEnumerator();
            }

            public override string ToString()
            {
                // Lists only the levels, in the map's enumeration order and without their
                // frequencies; the debug log lines above use this text.
                string ret = base.ToString() + "{ ";
                foreach (KeyValuePair<double, double> pair in _values)
                {
                    ret += pair.Value + " ";
                }
                return ret + "}";
            }
        }
    }
}
