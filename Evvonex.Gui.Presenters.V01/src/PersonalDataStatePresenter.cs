/*
 * Pre-fitting state presenter that, after base initialization, adds a single personal-data page
 * and initializes and selects it at index 0.
 */
using Evvonex.Common;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Personal Data PreFitting Page
    /// </summary>
    public  class PersonalDataStatePresenter : PreFittingStatePresenter
    {
        #region Internal members

        protected override void DoInitialize()
        {
            base.DoInitialize();

            AddPage<PersonalDataPagePresenter>(Tokens.NAV_PERSONAL_DATA);
            InitializeAndSelectPage(0);
        }
        #endregion
    }
}
