using System;
using System.Globalization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class TuningControlsPresenter
    {
        /// <summary>
        /// Enables a tuning button as the data allows. With <paramref name="checkPassWordExpiry"/>
        /// the button also stays disabled once the instruments' password has expired.
        /// </summary>
        private void UpdateEnabled(ITrigger trigger, bool enabled, bool checkPassWordExpiry)
        {
            trigger.Enabled = enabled && !(checkPassWordExpiry && IsPasswordExpired);
        }

        /// <summary>
        /// The instruments' password has an expiration date that lies before today. The session data
        /// tells the date only once its end-session flow has started; before, it throws and no
        /// password has expired.
        /// </summary>
        private bool IsPasswordExpired
        {
            get
            {
                try
                {
                    if (!Session.Data.HasPasswordExpirationDate)
                    {
                        return false;
                    }

                    DateTime expirationDate;
                    return DateTime.TryParse(Session.Data.PasswordExpirationDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out expirationDate)
                        && expirationDate.Date < DateTime.Today;
                }
                catch (ApplicationException)
                {
                    return false;
                }
            }
        }
    }
}
