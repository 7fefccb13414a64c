using System;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Interface of the WizardPagePresenter
    /// </summary>
    public interface IWizardPagePresenter
    {
        #region properties

        /// <summary>
        /// Fires when the content of the wizard is changed.
        /// </summary>
        event EventHandler ContentChanged;
        #endregion properties
    }
}
