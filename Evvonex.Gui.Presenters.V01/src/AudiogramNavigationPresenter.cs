/*
 * Keeps the audiogram navigation controls in step with the client's audiometry data and writes the
 * user's choices back into it. The public control fields must be assigned before DoInitialize,
 * which reads them and hooks their events. The source selector needs at least two items, which
 * DoInitialize tags with the NewNoah and InSitu sources. DoUpdate rebuilds every control from the
 * audiometry data on activation, on any audiometry node change and after the in-situ dialog
 * closes. The selection handlers only store the chosen source or transducer index in the data.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Reports.V01;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

using MessageBoxIcon = Evvonex.Gui.Views.V01.Types.MessageBoxIcon;

namespace Evvonex.Gui.Presenters.V01
{
    public class AudiogramNavigationPresenter : BasePresenter
    {
        public ILabel lblAudiogramData;
        public ILabel lblNewNoahAudiogram;
        public ITrigger btnInSituAudiometry;
        public ITrigger btnLoadAudiogram;
        public ISelectOne sel1AudiogramSource;
        public ISelectOne sel1TransducerType;

        public AudiogramNavigationPresenter()
        {
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            sel1AudiogramSource.Enabled = true;
            // The tags map item positions to sources; DoUpdate and the selection handler cast
            // these tags back, so each item needs one.
            sel1AudiogramSource.Items[0].Tag = AudiogramSource.NewNoah;
            sel1AudiogramSource.Items[1].Tag = AudiogramSource.InSitu;

            sel1AudiogramSource.SelectionChanged += Sel1DataSource_SelectionChanged;
            sel1TransducerType.SelectionChanged += Sel1TransducerType_SelectionChanged;

            btnInSituAudiometry.Click += BtnInSituAudiogram_Click;
            btnLoadAudiogram.Click += BtnLoadAudiogram_Click;

            // Any change in the audiometry node triggers a full DoUpdate.
            Session.Client.Audiometry.NodeChanged += Audiometry_NodeChanged;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            DoUpdate();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        protected void DoUpdate()
        {
            using (Log.GetIndenter(Log.TraceLevel.Info, "AudiogramNavigationPresenter.DoUpdate()"))
            {
                // The in-situ button follows the editor's capability flag on every update.
                btnInSituAudiometry.Enabled = Session.Client.Audiometry.Editors.InSitu.Data.CanPerformInSituAudiometry;

                // update the audiogram source select control 
                AudiogramSource currentSource = Session.Client.Audiometry.Data.GetCurrentAudiogramSource();
                // Each source item is enabled only if that source has an audiogram and is labelled
                // with its source token. A source with no matching case gets a null token.
                for (int index = sel1AudiogramSource.Items.Count - 1; index >= 0; index--)
                {
                    AudiogramSource source = (AudiogramSource)sel1AudiogramSource.Items[index].Tag;
                    bool hasAudiogram = Session.Client.Audiometry.Data.HasAudiogram(source);

                    Token? text;
                    switch (source)
                    {
                        case AudiogramSource.NewNoah:
                            text = Tokens.LBL_AUDIOGRAM_NOAH;
                            break;
                        case AudiogramSource.InSitu:
                            text = Tokens.LBL_AUDIOGRAM_INSITU;
                            break;
                        default:
                            text = null;
                            break;
                    }

                    sel1AudiogramSource.Items[index].Enabled = hasAudiogram;
                    sel1AudiogramSource.Items[index].Token = text;

                    // With a creation date, the label becomes the source token followed by the
                    // created-date token in parentheses. Without one, the plain source token stays
                    // and only a debug line is logged.
                    if (hasAudiogram)
                    {
                        string date = Session.Client.Audiometry.Views[source].Data.DateOfCreation;

                        if (!string.IsNullOrEmpty(date))
                        {
                            var dateText = Token.MergeWithColon(Tokens.LBL_AUDIOGRAM_CREATED, date);

                            var token = new Token("{0} ({1})", text, dateText);

                            sel1AudiogramSource.Items[index].Token = token;

                            Log.Debug("Merged token for the creation date: '{0}'", token);
                        }
                        else
                        {
                            Log.Debug("{0} creation date is empty but In-Situ Audiogram has changed!",
                                Token.TextOrEmptyOf(text));
                        }
                    }

                    // SelectedIndex ends on the current source's item; if no tag matches, it is
                    // not set here.
                    if (source == currentSource)
                        sel1AudiogramSource.SelectedIndex = index;
                }

                // update the label to show data of changed noah audiogram

                var audiometry = Session.Client.Audiometry;
                // The chained assignment gives the label and the load button one shared
                // visibility. Both show only when the data reports an audiogram change since the
                // session was opened.
                bool hasAudiogramChanged = lblNewNoahAudiogram.Visible = btnLoadAudiogram.Visible = audiometry.Data.HasAudiogramChangedSinceTheLastSessionOpening;
                if (hasAudiogramChanged)
                {
                    string creationDate = audiometry.Data.DateOfCreationOfNewestOfficeAudiogram;

                    // A known date shows the created-date token. Otherwise the label falls back to
                    // the NewNoah source token with the date-unknown token in parentheses.
                    if (!string.IsNullOrEmpty(creationDate))
                    {
                        lblNewNoahAudiogram.Token = Token.MergeWithColon(Tokens.LBL_AUDIOGRAM_CREATED, creationDate);
                    }
                    else
                    {
                        lblNewNoahAudiogram.Token = new Token("{0} ({1})", Tokens.LBL_AUDIOGRAM_NOAH,
                            Tokens.LBL_AUDIOGRAM_DATE_UNKNOWN);
                        Log.Debug("Noah Audiogram creation date is empty but Noah Audiogram has changed!");
                    }
                }

                // update the transducer type select control
                var data = Session.Client.Audiometry.Data;

                // The transducer list is rebuilt from scratch on each update and the stored index
                // is then selected; an empty list disables the control instead.
                sel1TransducerType.Items.Clear();
                foreach (var token in data.MeasurementTransducers)
                {
                    sel1TransducerType.Items.AddToken(token);
                }

                if (sel1TransducerType.Items.Count > 0)
                {
                    sel1TransducerType.Enabled = true;
                    sel1TransducerType.SelectedIndex = data.MeasurementTransducerIndex;
                }
                else
                {
                    sel1TransducerType.Enabled = false;
                }
            }
        }

        private void Audiometry_NodeChanged(object sender, System.EventArgs e)
        {
            using (Log.GetIndenter("AudiogramNavigationPresenter.Audiometry_NodeChanged()"))
            {
                DoUpdate();
            }
        }

        private void Sel1DataSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            using (
                Log.GetIndenter("AudiogramNavigationPresenter.SelectionChanged() to {0}", e.Item.Tag))
            {
                // Only stores the chosen source in the audiometry data; this handler does not call
                // DoUpdate itself.
                Session.Client.Audiometry.Data.SetCurrentAudiogramSource((AudiogramSource)e.Item.Tag);
            }
        }

        private void Sel1TransducerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the selected position as the transducer index, matching the order in which
            // DoUpdate added the tokens.
            Session.Client.Audiometry.Data.MeasurementTransducerIndex = sel1TransducerType.SelectedIndex;
        }

        private void BtnLoadAudiogram_Click(object sender, System.EventArgs e)
        {
            Session.Client.Audiometry.Data.ImportNewestOfficeAudiogram();
        }

        private void BtnInSituAudiogram_Click(object sender, System.EventArgs e)
        {
            // Shows an information box first and then the in-situ dialog. The finally block resets
            // the flags and refreshes the controls even if either step throws.
            try
            {
                using (var inSituWarningPresenter = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", Context))
                {
                    Token message = Tokens.MSG_INSITU_QUIET_ENVIRONMENT;
                    // The no-audiogram warning is appended below the quiet-environment message,
                    // separated by two new lines, and only when the editor asks for it.
                    if (Session.Client.Audiometry.Editors.InSitu.Data.ShouldShowAudiogramWarning)
                        message = Token.MergeWithTwoNewLines(message, Tokens.MSG_INSITU_NO_AUDIOGRAM);

                    inSituWarningPresenter.View.Token = Tokens.DLT_INFORMATION;

                    inSituWarningPresenter.lblMessage.Token = message;

                    // information icon
                    inSituWarningPresenter.Icon = MessageBoxIcon.Information;

                    // Only the cancel button remains, relabelled OK, so the box has a single
                    // button to dismiss it.
                    inSituWarningPresenter.btnOK.Visible = false;
                    inSituWarningPresenter.btnCancel.Token = Tokens.BTN_OK;

                    inSituWarningPresenter.Show();
                }

                // Both flags are set to true here and back to false in the finally block, so they
                // hold only while the in-situ dialog is created and shown.
                InSituAudiometryStarted = ReportGraphData.IsInsituMeasurementActive = true;
                using (Log.GetIndenter(Log.TraceLevel.Debug, "In Situ Measurement"))
                {
                    using (var inSituPresenter = PresenterProvider.CreateAndInitializePresenter<InSituAudiometryDialogPresenter>("InSituAudiometryDialogPresenter", Context))
                    {
                        Context.ShowWaitCursor(true);
                        inSituPresenter.View.Token = Tokens.MNU_INSITU_AUDIOMETRY;
                        // The dialog is owned by this presenter's view, and Initialize is called
                        // explicitly before Show.
                        inSituPresenter.ViewOwner = View;
                        inSituPresenter.Initialize();
                        inSituPresenter.Show();
                    }
                }

            }
            finally
            {
                InSituAudiometryStarted = ReportGraphData.IsInsituMeasurementActive = false;

                var audiometry = Session.Client.Audiometry;
                // If the in-situ source is current but no in-situ audiogram exists afterwards, the
                // source falls back to NewNoah so the selector does not point at a source without
                // data.
                if (audiometry.Data.GetCurrentAudiogramSource() == AudiogramSource.InSitu && !audiometry.Data.HasAudiogram(AudiogramSource.InSitu))
                {
                    audiometry.Data.SetCurrentAudiogramSource(AudiogramSource.NewNoah);
                }

                DoUpdate();
            }
        }

        /// <summary>
        /// True only from the start of the in-situ measurement until the button handler's finally
        /// block.
        /// </summary>
        public bool InSituAudiometryStarted { get; private set; }

    }
}
