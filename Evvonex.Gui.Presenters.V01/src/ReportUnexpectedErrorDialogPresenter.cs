/*
 * Report-choice dialog whose OK button no longer runs the base OnClick, leaving
 * GlobalExceptionHandler's SendReport to react to it.
 */
using System.IO;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl;
using Evvonex.Vcl.Common;
using File = System.IO.File;

namespace Evvonex.Gui.Presenters.V01
{
    public class ReportUnexpectedErrorDialogPresenter : MessageBoxDialogPresenter
    {
        #region Components

        public ISelectOne socEMailOrTextFile;

        #endregion

        protected override void DoInitialize()
        {
            base.DoInitialize();

            btnOK.Click -= base.OnClick;
        }
    }
}
