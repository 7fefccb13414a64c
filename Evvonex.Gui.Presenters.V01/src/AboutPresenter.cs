/*
 * Points the dialog's two picture fields at their image files under the Logos and Others folders
 * once base initialization has run.
 */
using Evvonex.Vcl.Common;


namespace Evvonex.Gui.Presenters.V01
{
    public class AboutPresenter
        : BaseModalDialogPresenter
    {
        public IPicture pbxLogo;

        public IPicture pbxCESign;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            pbxLogo.ImageName = @"Logos\logoOasis.png";
            pbxCESign.ImageName = "Others" + @"\" + "CESign.png";
        }
    }
}
