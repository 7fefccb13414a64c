using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// A one-row grid of values in dB over frequencies (REM data, ABR corrections). The view
    /// shows one cell per frequency; an edited cell is reported as ValueChanged with its frequency
    /// and value, and the owner writes the accepted value back into Values and calls Update.
    /// </summary>
    public class RemGridPresenter : BasePresenter
    {
        private IList<double> _frequencies = new List<double>();
        private IList<double?> _values = new List<double?>();
        private IList<bool> _required = new List<bool>();
        private bool _readOnly;
        private int _maxChars;
        private string _validChars;
        private bool _viewConfigured;

        /// <summary>
        /// Raised when the user has changed a cell.
        /// </summary>
        public event EventHandler<RemValueChangedEventArgs> ValueChanged;

        public IList<double> Frequencies
        {
            get { return _frequencies; }
        }

        /// <summary>
        /// One value per frequency; null is an empty cell.
        /// </summary>
        public IList<double?> Values
        {
            get { return _values; }
            set
            {
                _values = new List<double?>(value);
                Update();
            }
        }

        /// <summary>
        /// One flag per frequency: a required cell is marked in the view.
        /// </summary>
        public IList<bool> Required
        {
            get { return _required; }
        }

        public int MaxChars
        {
            get { return _maxChars; }
            set { _maxChars = value; ConfigureView(); }
        }

        public string ValidChars
        {
            get { return _validChars; }
            set { _validChars = value; ConfigureView(); }
        }

        /// <summary>
        /// Sets the frequencies; the values start empty.
        /// </summary>
        public void Configure(IList<double> frequencies, bool readOnly)
        {
            _readOnly = readOnly;
            _frequencies = new List<double>(frequencies);
            _values = new List<double?>();
            _required = new List<bool>();
            foreach (var frequency in _frequencies)
            {
                _values.Add(null);
                _required.Add(false);
            }
            ConfigureView();
        }

        /// <summary>
        /// Sets frequencies and values from pairs of frequency and value.
        /// </summary>
        public void Configure(IList<KeyValuePair<int, int>> frequencyValues)
        {
            var frequencies = new List<double>();
            foreach (var pair in frequencyValues)
            {
                frequencies.Add(pair.Key);
            }
            Configure(frequencies, false);
            for (int i = 0; i < frequencyValues.Count; i++)
            {
                _values[i] = frequencyValues[i].Value;
            }
            Update();
        }

        /// <summary>
        /// Shows the current values and required flags.
        /// </summary>
        public void Update()
        {
            var view = View as IRemGridView;
            if (view != null)
            {
                if (!_viewConfigured)
                {
                    ConfigureView();
                    return;
                }
                view.Update(_values, _required);
            }
        }

        /// <summary>
        /// Lays out one cell per frequency, then shows the values.
        /// </summary>
        private void ConfigureView()
        {
            var view = View as IRemGridView;
            if (view != null)
            {
                view.Configure(_frequencies, _readOnly, _maxChars, _validChars);
                _viewConfigured = true;
                view.Update(_values, _required);
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            var view = View as IRemGridView;
            if (view != null)
            {
                view.CellChanged += View_CellChanged;
            }
            Update();
        }

        protected override void OnDeactivate()
        {
            var view = View as IRemGridView;
            if (view != null)
            {
                view.CellChanged -= View_CellChanged;
            }

            base.OnDeactivate();
        }

        private void View_CellChanged(object sender, Evvonex.Common.EventArgs<KeyValuePair<int, int?>> e)
        {
            int index = e.Data.Key;
            if (_readOnly || index < 0 || index >= _frequencies.Count || ValueChanged == null)
            {
                return;
            }
            ValueChanged(this, new RemValueChangedEventArgs(_frequencies[index], e.Data.Value));
        }
    }
}
