/*
 * Wraps the client-data REM editor for the GUI session. It creates the editor on first use,
 * forwards the editor's five change events as a single RaiseChanged, and caches the values that
 * are the same for every type and side: the available REM types, the editable frequencies and the
 * level limits. Per-type-and-side views read these shared caches and the internal editor property.
 * Editing conflicts follow a two-step protocol: MustAskForResolution records the editor's
 * consequence, and Apply may only be called while that recorded consequence is not None.
 */
using System;
using System.Collections.Generic;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class RemDataData : BaseData, IRemDataData
    {
        /// <summary>
        /// The last consequence recorded by MustAskForResolution. Apply requires it to differ from
        /// None and then resets it to None, so each query allows at most one Apply.
        /// </summary>
        private ERemDataEditingConsequence _consequence = ERemDataEditingConsequence.None;
        private IList<double> _frequencies;
        private double? _minimumLevel;
        private double? _maximumLevel;
        private IRemDataEditor _blRemDataEditor;
        private readonly List<RemDataType> _remTypes;


        internal RemDataData(SessionNode session)
            : base(session)
        {
            _remTypes = new List<RemDataType>();
            // Reading BlRemDataEditor here creates the editor, so construction already binds to
            // it; the type list is fixed from then on.
            for (int i = 0; i < BlRemDataEditor.GetAvailableRemDataCount(); i++)
            {
                _remTypes.Add(BlRemDataEditor.GetAvailableRemData(i));
            }
            // All five editor events share one handler, so listeners cannot tell which of them
            // fired.
            BlRemDataEditor.RemDataChanged += BlRemDataEditor_Changed;
            BlRemDataEditor.RemDataSourceChanged += BlRemDataEditor_Changed;
            BlRemDataEditor.RemConditionChanged += BlRemDataEditor_Changed;
            BlRemDataEditor.RemDataValidityChanged += BlRemDataEditor_Changed;
            BlRemDataEditor.CanImportOfficeRemDataChanged += BlRemDataEditor_Changed;
        }

        protected override void DoDisposeManagedResources()
        {
            // Unhooking goes through the same property that was used for hooking, and the editor
            // is released only afterwards.
            BlRemDataEditor.RemDataChanged -= BlRemDataEditor_Changed;
            BlRemDataEditor.RemDataSourceChanged -= BlRemDataEditor_Changed;
            BlRemDataEditor.RemConditionChanged -= BlRemDataEditor_Changed;
            BlRemDataEditor.RemDataValidityChanged -= BlRemDataEditor_Changed;
            BlRemDataEditor.CanImportOfficeRemDataChanged -= BlRemDataEditor_Changed;
            DisposeSafely(ref _blRemDataEditor);
            base.DoDisposeManagedResources();
        }


        public IList<RemDataType> Types
        {
            get { return _remTypes; }
        }

        public bool HaveRemDataSinceTheLastSessionOpening
        {
            get { return BlRemDataEditor.HaveOfficeRemDataSinceLastSession(); }
        }

        public bool CanImportOfficeRemData(RemDataType type)
        {
            return BlRemDataEditor.CanImportOfficeRemData(type);
        }

        public bool ImportOfficeRemData(RemDataType type)
        {
            return BlRemDataEditor.ImportOfficeRemData(type);
        }

        public bool HaveOfficeRemDataBeenImported
        {
            get { return BlRemDataEditor.HaveOfficeRemDataBeenImported(); }
        }

        public bool DataAreValid
        {
            get
            {
                ThrowIfDisposed();
                bool valid = BlRemDataEditor.AreRemDataValid();
                Log.DebugDetails("RemDataData.DataAreValid: {0}", valid);
                return valid;
            }
        }

        public bool MustAskForResolution
        {
            get
            {
                // Reading this property changes state, because it overwrites the recorded
                // consequence each time. When the editor reports DisableManualChanges, the
                // property resolves it at once with KeepChanges, records None and returns false,
                // so a following Apply throws. Only RequestResolution yields true.
                _consequence = BlRemDataEditor.GetConsequence();
                var result = (_consequence == ERemDataEditingConsequence.RequestResolution);
                Log.DebugFlow("RemDataData.MustAskForResolution  <= {0}   (consequence={1})", result, _consequence);

                if (_consequence == ERemDataEditingConsequence.DisableManualChanges)
                {
                    using (GetUpdater())
                    {
                        BlRemDataEditor.ApplyResolution(ERemDataEditingResolution.KeepChanges);
                    }
                    _consequence = ERemDataEditingConsequence.None;
                }
                return result;
            }
        }

        public bool Apply(RemDataEditingResolution resolution)
        {
            // Enforces the call order. For example, reading MustAskForResolution once and then
            // calling Apply twice throws on the second call, because the first call reset the
            // consequence to None.
            if (_consequence == ERemDataEditingConsequence.None)
            {
                throw new InvalidOperationException(
                    "RemDataData: Must query MustAskForResolution before calling Apply()!");
            }
            _consequence = ERemDataEditingConsequence.None;

            // The editor's result is appended to the performance log entry before both scopes
            // close.
            using (Performance.Logger logger = Performance.Log("BlRemDataEditor.Apply( {0} )", resolution))
            {
                using (GetUpdater())
                {
                    bool result = BlRemDataEditor.ApplyResolution(resolution);
                    logger.Message += string.Format("  <== {0}", result);
                    return result;
                }
            }
        }


        internal IRemDataEditor BlRemDataEditor
        {
            get
            {
                ThrowIfDisposed();
                // Creates the editor on first access and reuses it afterwards; every read first
                // checks that this instance has not been disposed.
                return _blRemDataEditor ?? (_blRemDataEditor = BlClientDataEditor.GetRemDataEditor());
            }
        }

        internal IList<double> Frequencies
        {
            get
            {
                ThrowIfDisposed();
                // The editable frequencies, like the two levels below, are read once and are never
                // refreshed by the change handler.
                if (_frequencies == null)
                {
                    _frequencies = new List<double>();
                    for (int i = 0; i < BlRemDataEditor.GetEditableFrequencyCount(); i++)
                    {
                        _frequencies.Add(BlRemDataEditor.GetEditableFrequency(i));
                    }
                }
                return _frequencies;
            }
        }

        internal double MinimumLevel
        {
            get
            {
                ThrowIfDisposed();
                // The nullable fields mark a value that has not been read yet, so a real level of
                // zero is still cached.
                if (_minimumLevel == null)
                {
                    _minimumLevel = BlRemDataEditor.GetMinimumLevel();
                }
                return _minimumLevel.Value;
            }
        }

        internal double MaximumLevel
        {
            get
            {
                ThrowIfDisposed();
                if (_maximumLevel == null)
                {
                    _maximumLevel = BlRemDataEditor.GetMaximumLevel();
                }
                return _maximumLevel.Value;
            }
        }


        private void BlRemDataEditor_Changed(object sender, EventArgs e)
        {
            using (Log.GetIndenter(Log.TraceLevel.Details, "RemDataData.BlRemDataEditor_Changed()"))
            {
                RaiseChanged();
            }
        }
    }
}
