using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Vcl;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Base class for all audiogram (in)validation pages.
    /// Contains the Audiogram presenters. In the generated code DoInitialize method the setup of Audiogram assignes has to be 
    /// performed to avoid referencing the new code in library V01.
    /// </summary>
    public class BaseAudiogramPagePresenter : BasePagePresenter
    {
        /// <summary>
        /// In the generated code the audiogram object references are assigned, e.g.:
        /// 
        /// graphRight = new AudiogramPresenter(Context, view.graphRight, Audiometry.MoxAudiogram);
        /// graphLeft = new AudiogramPresenter(Context, view.graphLeft, Audiometry.MoxAudiogram);
        /// _graphs[Side.Right] = graphRight;
        /// _graphs[Side.Left] = graphLeft;
        ///
        /// </summary>
        public AudiogramPresenter graphRight;

        /// <summary>
        /// In the generated code the audiogram object references are assigned, e.g.:
        /// 
        /// graphRight = new AudiogramPresenter(Context, view.graphRight, Audiometry.MoxAudiogram);
        /// graphLeft = new AudiogramPresenter(Context, view.graphLeft, Audiometry.MoxAudiogram);
        /// _graphs[Side.Right] = graphRight;
        /// _graphs[Side.Left] = graphLeft;
        /// </summary>
        public AudiogramPresenter graphLeft;

        /// <summary>
        /// Maps each side to its audiogram presenter; entries are added in DoInitialize.
        /// </summary>
        private readonly Dictionary<Side, AudiogramPresenter> _graphs = new Dictionary<Side, AudiogramPresenter>();

        protected override void DoDisposeManagedResources()
        {
            // Only the two graph fields are disposed; entries in _graphs point to the same
            // presenters, so disposing through the map too would dispose them twice.
            DisposeSafely(ref graphLeft);
            DisposeSafely(ref graphRight);

            base.DoDisposeManagedResources();
        }
    }
}
