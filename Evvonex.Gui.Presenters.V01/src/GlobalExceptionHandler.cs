/*
 * Reports unexpected exceptions raised through ExceptionHandler.SapphireUnhandledException. A
 * message box offers to report the error, the report dialog lets the user choose a text file or
 * e-mail, and LogInformation assembles the report text. All state is static and shared: the
 * context captured at registration, the exception and report dialog held only while their dialogs
 * run, and the component and session manager failure flags. Registration must come before any
 * exception is handled, because every dialog is created with _context. If the event says the
 * application cannot continue, the process exits with code 1 once the message box call returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Takes over problem reporting.
    /// </summary>
    public static class GlobalExceptionHandler
    {
        /// <summary>
        /// Guards only the registration flag and the event subscription, not the other static
        /// fields.
        /// </summary>
        private static readonly object _lock = new object();

        private static ReportUnexpectedErrorDialogPresenter _activeReport;
        private static Exception _activeException;
        private static bool _componentManagerFailed;
        private static bool _sessionManagerFailed;
        
        /// <summary>
        /// True while the handler is attached. It is tested once without the lock and again inside
        /// it, so concurrent registrations subscribe only once.
        /// </summary>
        private static bool _isSapphireUnhandledExceptionHandlerRegistered;

        /// <summary>
        /// Context used to create every dialog. Each registering owner with a non-null Context
        /// overwrites it, so the latest one wins, and unregistering leaves it in place.
        /// </summary>
        private static SapphireContext _context;

        internal static void RegisterUnhandledExceptionHandler(Presenter owner)
        {
            if (owner.Context != null)
            {
                _context = owner.Context;
            }

            if (_isSapphireUnhandledExceptionHandlerRegistered)
            {
                return;
            }

            lock (_lock)
            {
                if (!_isSapphireUnhandledExceptionHandlerRegistered)
                {
                    _isSapphireUnhandledExceptionHandlerRegistered = true;
                    ExceptionHandler.SapphireUnhandledException += ExceptionHandler_SapphireUnhandledException;
                }
            }
        }

        internal static void UnregisterUnhandledExceptionHandler()
        {
            if (!_isSapphireUnhandledExceptionHandlerRegistered)
            {
                return;
            }

            lock (_lock)
            {
                if (_isSapphireUnhandledExceptionHandlerRegistered)
                {
                    _isSapphireUnhandledExceptionHandlerRegistered = false;
                    ExceptionHandler.SapphireUnhandledException -= ExceptionHandler_SapphireUnhandledException;
                }
            }
        }

        private static void ExceptionHandler_SapphireUnhandledException(object sender, SapphireUnhandledExceptionEventArgs e)
        {
            try
            {
                _activeException = e.Exception;

                // Walks the whole InnerException chain. If several IInvalidBLOperationException
                // instances are nested, the innermost one's flags win. The flags stay set until
                // LogInformation reports them.
                for (var current = _activeException; current != null; current = current.InnerException)
                {
                    var blException = current as IInvalidBLOperationException;
                    if (blException != null)
                    {
                        _componentManagerFailed = blException.ComponentManagerFailed;
                        _sessionManagerFailed = blException.SessionManagerFailed;
                    }
                }

                try
                {
                    using (var dlg = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", _context))
                    {
                        dlg.View.Token = Tokens.DLT_ERR_UNEXPECTED;

                        dlg.lblMessage.Token = Tokens.ERR_INTRO_UNEXPECTED;
                        dlg.Icon = MessageBoxIcon.Error;

                        dlg.btnOK.Token = Tokens.ERR_BTN_REPORT_ELLIPSIS;
                        // ShowReport runs on the report button's click while _activeException is
                        // still set, so a report built then can include the exception.
                        dlg.btnOK.Click += ShowReport;

                        dlg.btnCancel.Token = Tokens.ERR_BTN_DONOTREPORT;

                        dlg.Show();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to show the unhandled exception MessageBox dialog");

                    // Rethrowing skips the CanContinue check below.
                    throw;
                }
            }
            finally
            {
                // Cleared as soon as the message box call returns, so LogInformation adds the
                // exception section only for reports produced during that call.
                _activeException = null;
            }

            if (!e.CanContinue)
            {
                Environment.Exit(1);
            }
        }

        private static void ShowReport(object sender, EventArgs e)
        {
            try
            {
                using (var dlg = PresenterProvider.CreateAndInitializePresenter<ReportUnexpectedErrorDialogPresenter>("ReportUnexpectedErrorDialogPresenter", _context))
                {
                    // Exposes the dialog to SendReport and LogInformation for the duration of
                    // Show; the finally block clears it again.
                    _activeReport = dlg;

                    dlg.View.Token = Tokens.DLT_ERR_UNEXPECTED;
                    dlg.Icon = MessageBoxIcon.Information;

                    dlg.btnOK.Click += SendReport;

                    // Index 0 is the text-file choice, as SendReport interprets it.
                    dlg.socEMailOrTextFile.SelectedIndex = 0;

                    dlg.Show();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "GlobalExceptionHandler.ShowReport(): Caused an exception of its own! Ignoring...");

                // Throw would not go far, cause of main windows message loop..
            }
            finally
            {
                _activeReport = null;
            }
        }

        private static void SendReport(object sender, EventArgs e)
        {
            _context.ShowWaitCursor(true);

            bool success = true;

            // Index 0 means text file. With no active report, the e-mail path is taken.
            if ((_activeReport != null) && (_activeReport.socEMailOrTextFile.SelectedIndex == 0))
            {
                ShowTextFile();
            }
            else
            {
                success = SendEmail();

                if (!success && (_activeReport != null))
                {
                    // After a failed e-mail, the selector falls back to text file, so the next OK
                    // click writes the file instead.
                    _activeReport.socEMailOrTextFile.SelectedIndex = 0;
                }
            }

            if (success && _activeReport != null)
            {
                // After a successful delivery, the cancel button is relabelled as a close button.
                _activeReport.btnCancel.Token = Tokens.BTN_CLOSE;
            }
        }

        private static void ShowTextFile()
        {
            // Path.GetTempPath ends with a separator, so plain concatenation yields a random .txt
            // name directly inside the temp folder.
            string tempFile = Path.GetTempPath() + Path.GetRandomFileName() + ".txt";

            try
            {
                File.WriteAllText(tempFile, LogInformation());

                // Only FileName is set, so the text file's own path is what gets started, not a
                // named editor.
                var proc = new Process
                {
                    StartInfo =
                    {
                        FileName = tempFile
                    }
                };

                proc.Start();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to show temporary text file with the error information...{0}Temporary file: '{1}'.", Environment.NewLine, tempFile);

                // Rethrown after logging. When called from SendEmail's catch block, it escapes to
                // SendReport.
                throw;
            }
        }

        private static bool SendEmail()
        {
            try
            {
                var sm = new SendMail();

                // A recipient is added only when the token text contains '@'; otherwise the mail
                // popup opens without one.
                if (Tokens.ERR_EMAIL_ADDRESS.Text.Contains("@"))
                {
                    sm.AddRecipientTo(Tokens.ERR_EMAIL_ADDRESS.Text);
                }

                // A positive return from SendMailPopup counts as failure: an error box is shown
                // and false is returned. Zero or a negative value counts as sent.
                if (sm.SendMailPopup(Tokens.ERR_EMAIL_SUBJECT.Text, LogInformation()) > 0)
                {
                    using (var dlg = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", _context))
                    {
                        dlg.View.Token = Tokens.DLT_ERROR;
                        dlg.btnCancel.Visible = false;

                        dlg.lblMessage.Token = Tokens.ERR_EMAIL_SENT_ERROR;
                        dlg.Icon = MessageBoxIcon.Error;

                        dlg.Show();
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to send error report per e-mail...");

                // Any exception while mailing falls back to writing and opening the text file.
                ShowTextFile();

                return false;
            }

            return true;
        }

        private static string LogInformation()
        {
            var sb = new StringBuilder();

            sb.AppendLine(Tokens.ERR_PROMPT.Text);
            sb.AppendLine();
            sb.AppendLine(Tokens.ERR_ADDRESS.Text);
            sb.AppendLine();

            if (Tokens.ERR_EMAIL_ADDRESS.Text.Contains("@"))
            {
                sb.AppendLine(Token.MergeWithColon(Tokens.ERR_EMAIL, Tokens.ERR_EMAIL_ADDRESS).Text);
                sb.AppendLine();
            }

            sb.AppendLine(Tokens.ERR_THANKS_FOR_HELP.Text);
            sb.AppendLine();

            sb.AppendLine("[Start of Log]");
            sb.AppendLine();
            sb.AppendLine(ApplicationInfo.GetApplicationInfo());
            sb.AppendLine();

            sb.AppendLine("Data Dump:");
            sb.AppendLine("==========");

            // The failure flags replace the session dump. When both are set, the message names
            // ComponentManager. The flags are reset here, so only the first report built after the
            // failure shows this notice.
            if (_componentManagerFailed || _sessionManagerFailed)
            {
                sb.AppendLine();
                sb.AppendLine("A dump cannot be generated because the " + (_componentManagerFailed ? "ComponentManager" : "SessionManager") + " failed.");
                sb.AppendLine();

                _componentManagerFailed = _sessionManagerFailed = false;
            }
            else if (_activeReport != null)
            {
                using (var session = _activeReport.Context.GetActiveSession<ISession>())
                {
                    sb.AppendLine(session.Dump(typeof(ISession)));
                }
            }

            sb.AppendLine();
            sb.AppendLine("[End of Log]");

            if (_activeException != null)
            {
                sb.AppendLine();
                sb.AppendLine("[Start of Exception]");
                sb.AppendLine();

                // Puts each inner exception of the ToString text on its own indented line: "A --->
                // B" becomes "A", a line break, then "   ---> B".
                sb.AppendLine(string.Join("\r\n   ---> ", Regex.Split(_activeException.ToString(), " ---> ")));
                sb.AppendLine();
                sb.AppendLine("[End of Exception]");
            }

            return sb.ToString();
        }
    }
}
