/*
 * Drives a two-graph audiogram editor dialog, one graph per ear, on top of the office audiometry
 * editor taken from the session. DoInitialize creates the graph presenters if needed, keys graphs
 * and delete buttons by Side, and hooks the view, editor, buttons, curve selector and graph mouse
 * moves. It registers three delete commands, then syncs the graphs to the editor's active side and
 * curve type. Mouse moves set the editor's snapped point on the active graph, left clicks save it,
 * and delete and copy actions refresh the delete buttons. All handlers share the editor's Data,
 * which holds the active side, curve type and point, together with the two Side-keyed
 * dictionaries; TearDown and disposal undo the editor and view subscriptions and the command
 * registrations.
 */
namespace Evvonex.Gui.Presenters.V01
{
	using System;
	using System.Collections.Generic;

	using Evvonex.Common;
	using Evvonex.Gui.BLFacade;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Views.V01.Types;
	using Evvonex.Gui.Views;
	using Evvonex.Localization;
	using Evvonex.Vcl.Common;
    using Evvonex.AudioGraph.Common;

	/// <summary>
	/// Responsible for setting up <see cref="Evvonex.Gui.Views.V01.Types.IAudiogramEditorDialogView"/>
	/// </summary>    
	public class AudiogramEditorDialogPresenter : BaseAudiometryDialogPresenter
	{
		/// <summary>
		/// Gets or sets the buttons that deletes an audiogram.
		/// </summary>
		public ITrigger btnDeleteLeft
		{
			get
			{
				// Reads from _btnDelete, so the getter throws KeyNotFoundException until a left
				// button has been assigned through the setter.
				return this._btnDelete[Side.Left];
			}

			set
			{
				// Storing the trigger under its side lets BtnDelete_Click recognise the sender by
				// comparing it with the active side's entry.
				this._btnDelete[Side.Left] = value;
			}
		}

		/// <summary>
		/// Gets or sets the buttons that deletes an audiogram.
		/// </summary>
		public ITrigger btnDeleteRight
		{
			get
			{
				return this._btnDelete[Side.Right];
			}

			set
			{
				this._btnDelete[Side.Right] = value;
			}
		}        
        
        /// <summary>
        /// Gets or sets the presenter for the right graph.
        /// </summary>
        public AudiogramEditorGraphPresenter graphRight;

        /// <summary>
        /// Gets or sets the presenter for the left graph.
        /// </summary>
        public AudiogramEditorGraphPresenter graphLeft;

        /// <summary>
        /// Gets or sets trigger used for copying a complete data set
        /// (points and curves) from left to right
        /// </summary>
        public ITrigger btnCopyCurveLeftToRight;

        /// <summary>
        /// Gets or sets trigger used for copying a complete data set
        /// (points and curves) from right to left
        /// </summary>
        public ITrigger btnCopyCurveRightToLeft;

        /// <summary>
        /// Graph presenters by ear, filled only inside the creating branch of DoInitialize; every
        /// later per-side lookup, such as those from ActiveSide, reads from here.
        /// </summary>
        private readonly Dictionary<Side, AudiogramEditorGraphPresenter> _graphs = new Dictionary<Side, AudiogramEditorGraphPresenter>();

        /// <summary>
        /// Delete buttons by ear, filled through the btnDeleteLeft and btnDeleteRight setters;
        /// UpdateDeleteButton(side) and BtnDelete_Click read them back by side.
        /// </summary>
        private readonly Dictionary<Side, ITrigger> _btnDelete = new Dictionary<Side, ITrigger>();

		/// <summary>
		/// Initializes a new instance of the <see cref="AudiogramEditorDialogPresenter"/> class.
		/// </summary>
		public AudiogramEditorDialogPresenter()
		{
		}

        protected override void DoInitialize()
		{
            using (Log.GetIndenter("DoInitialize()"))
			{
				this.btnPrint.Enabled = true;

				// If either graph is missing, both are created anew, so a graph assigned
				// beforehand is replaced together with the missing one.
				if (this.graphRight == null || this.graphLeft == null)
				{
					this.graphRight = this.PresenterProvider.CreatePresenter<AudiogramEditorGraphPresenter>(this, "graphRight");
					this.graphLeft = this.PresenterProvider.CreatePresenter<AudiogramEditorGraphPresenter>(this, "graphLeft");

					this.graphRight.Side = Side.Right;
					this.graphLeft.Side = Side.Left;

					this.graphRight.audioGraph.GraphType = Evvonex.AudioGraph.Common.GraphType.AudioOutpot;
					this.graphLeft.audioGraph.GraphType = Evvonex.AudioGraph.Common.GraphType.AudioOutpot;

					// Keying by side lets handlers reach a graph straight from the editor's
					// ActiveSide or Sides.Other of it.
					this._graphs[Side.Left] = this.graphLeft;
					this._graphs[Side.Right] = this.graphRight;

					this.graphRight.audioGraph.VerticalAxisAlignment = VAxisAlign.Left;
					this.graphLeft.audioGraph.VerticalAxisAlignment = VAxisAlign.Right;
				}

				base.DoInitialize();

				if (this.HasView)
				{
					((IAudiogramEditorDialogView)this.View).Configure();
				}

				// Both graphs are initialised whatever sides the editor data offers;
				// SetupActiveSide later hides the graph of an ear that is unavailable.
				foreach (Side side in Sides.Both)
				{
					this._graphs[side].Initialize();
				}

				// Every handler wired below reads this field, so it must be assigned before the
				// subscriptions and before SetupActiveSide.
				this._audiometryEditor = Session.Client.Audiometry.Editors.Office;

				if (this.HasView)
				{
                    // Maps the editor's active curve type to the selector item ids "HTL", "BCL"
                    // and "UCL" that Sel1CurveSelection_SelectionChanged reads back; any other
                    // type leaves the selector unset and only logs a warning.
                    if (_audiometryEditor.Data.ActiveCurveType == AudiogramMeasurement.HTL)
                    {
                        ((IAudiogramEditorDialogView)View).InitializeCurveSelection("HTL");
                    }
                    else if (_audiometryEditor.Data.ActiveCurveType == AudiogramMeasurement.BCL)
                    {
                        ((IAudiogramEditorDialogView)View).InitializeCurveSelection("BCL");
                    }
                    else if (_audiometryEditor.Data.ActiveCurveType == AudiogramMeasurement.UCL)
                    {
                        ((IAudiogramEditorDialogView)View).InitializeCurveSelection("UCL");
                    }
                    else
                    {
                        Log.Warning("Failed to set curve selection.");
                    }
                    
                    ((IAudiogramEditorDialogView)this.View).MouseClick += this.AudiogramEditorDialogPresenter_MouseClick;
                    ((IAudiogramEditorDialogView)this.View).UpdatePopUpItems += this.AudiogramEditorDialogPresenter_UpdatePopUpItems;
				}

                _audiometryEditor.NodeChanged += this.OfficeAudiometry_Changed;
                _audiometryEditor.CursorChanged += this.AudiometryEditor_CursorChanged;

                // Both delete buttons share one handler, which tells them apart by comparing the
                // sender with _btnDelete.
                this.btnDeleteLeft.Click += this.BtnDelete_Click;
                this.btnDeleteRight.Click += this.BtnDelete_Click;
                this.btnCopyCurveLeftToRight.Click += this.BtnCopyCurveLeftToRight_Click;
                this.btnCopyCurveRightToLeft.Click += this.BtnCopyCurveRightToLeft_Click;                 

                this.sel1CurveSelection.SelectionChanged += this.Sel1CurveSelection_SelectionChanged;

                foreach (Side side in Sides.Both)
                {
                    this.RegisterGraphEvents(side);
                }
            
                if (this.HasView)
                {
                    ((IAudiogramEditorDialogView)this.View).ActiveSide = this._audiometryEditor.Data.ActiveSide;
                    
                }
                                  
				// Cached curve type, refreshed here, on selector changes and whenever
				// SetActiveSide switches ear.
				this._activeCurveType = this._audiometryEditor.Data.ActiveCurveType;


				// DoDisposeManagedResources unregisters these three commands with the same
				// handlers, in reverse order.
				this.Context.RegisterSimpleCommand(Constants.Commands.AudiogramEditorDeletePoint, this.CommandHandler_AudiogramEditorDeletePoint);
				this.Context.RegisterSimpleCommand(Constants.Commands.AudiogramEditorDeleteCurve, this.CommandHandler_AudiogramEditorDeleteCurve);
				this.Context.RegisterSimpleCommand(Constants.Commands.AudiogramEditorDeleteAudiogram, this.CommandHandler_AudiogramEditorDeleteAudiogram);

                // Throws ArgumentOutOfRangeException if the editor's active side is not among its
                // available sides.
                SetupActiveSide(_audiometryEditor.Data.ActiveSide);

                // Handlers are called directly with a null sender to apply the starting state; the
                // cursor handler puts the active graph's crosshairs at the editor's current
                // frequency and level.
                OfficeAudiometry_Changed(null, EventArgs.Empty);
                AudiometryEditor_CursorChanged(null, EventArgs.Empty);


                // The delete button is refreshed once for the starting side, then the active side
                // is switched to the other ear, its button refreshed too, and the starting side
                // restored. If only one side is
                // available, SetActiveSide leaves the side unchanged, so the same button is
                // refreshed twice.
                UpdateDeleteButton();

                SetActiveSide(Sides.Other(_audiometryEditor.Data.ActiveSide));

                UpdateDeleteButton();

                SetActiveSide(Sides.Other(_audiometryEditor.Data.ActiveSide));
            }
		}

		/// <summary>
		/// Enables each of the three delete commands from the matching Can flag of the editor data,
		/// so the popup items follow the active point, curve and audiogram.
		/// </summary>
		private void AudiogramEditorDialogPresenter_UpdatePopUpItems(object sender, EventArgs e)
		{
			Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.AudiogramEditorDeletePoint.ToString()).Enabled = _audiometryEditor.Data.CanDeleteActivePoint;
			Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.AudiogramEditorDeleteCurve.ToString()).Enabled = _audiometryEditor.Data.CanDeleteActiveCurve;
			Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.AudiogramEditorDeleteAudiogram.ToString()).Enabled = _audiometryEditor.Data.CanDeleteActiveAudiogram;
		}

        /// <summary>
        /// SetupViewContainer runs on every activation, after base activation.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            if (this.HasView)
            {
                ((IAudiogramEditorDialogView)this.View).SetupViewContainer();
            }
        }                   

        /// <summary>
        /// Event handlers are removed before the commands are unregistered and before the graph
        /// presenters are disposed.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            this.TearDown();            
            
            this.Context.UnregisterSimpleCommand(Constants.Commands.AudiogramEditorDeleteAudiogram, this.CommandHandler_AudiogramEditorDeleteAudiogram);
            this.Context.UnregisterSimpleCommand(Constants.Commands.AudiogramEditorDeleteCurve, this.CommandHandler_AudiogramEditorDeleteCurve);            
            this.Context.UnregisterSimpleCommand(Constants.Commands.AudiogramEditorDeletePoint, this.CommandHandler_AudiogramEditorDeletePoint);

            DisposeSafely(ref this.graphLeft);
            DisposeSafely(ref this.graphRight);

            base.DoDisposeManagedResources();
        }

		/// <summary>
		/// Gets the error to display when the active curve is dropped from the last known state.
		/// </summary>
		protected override Token InvalidAudiogramToken
		{
			get
			{
				return Tokens.MSG_CM_AUDIOGRAM_NOT_VALID;
			}
		}

		/// <summary>
		/// Removes all event handlers
		/// </summary>
		protected override void TearDown()
		{
            // View events are unhooked only when a view is present, matching the HasView check
            // under which DoInitialize hooked them.
            if (this.HasView)
            {
                ((IAudiogramEditorDialogView)this.View).MouseClick -= this.AudiogramEditorDialogPresenter_MouseClick;
                ((IAudiogramEditorDialogView)this.View).UpdatePopUpItems -= this.AudiogramEditorDialogPresenter_UpdatePopUpItems;                
            }
            
            // Skipped when DoInitialize never assigned the editor; facade events are unregistered
            // only for the sides listed as available.
            if (this._audiometryEditor != null)
			{
				foreach (Side side in this._audiometryEditor.Data.AvailableSides)
				{
					this._graphs[side].UnregisterFacadeEvents();
				}

				_audiometryEditor.NodeChanged -= OfficeAudiometry_Changed;
                _audiometryEditor.CursorChanged -= this.AudiometryEditor_CursorChanged;
			}
		}

		/// <summary>
		/// Makes the editor's point follow the pointer over a graph, activating that graph's ear
		/// first when it differs from the active one; with only one ear SetActiveSide changes
		/// nothing.
		/// </summary>
		private void AudioGraph_MouseMove(object sender, Evvonex.AudioGraph.Common.MouseMovePresenterEventArgs e)
		{
            // Events whose sender is not an IAudioGraph are ignored.
            IAudioGraph graph = sender as IAudioGraph;

			if (graph != null)
			{
				if (_audiometryEditor.Data.ActiveSide != e.Side)
				{
					this.SetActiveSide(graph.Side.ToSide());
				}

                // While the popup is visible the point is not moved, so it stays where it was when
                // the popup opened.
                if (!((IAudiogramEditorDialogView)View).IsPopUpVisible)
                {
                    // The raw position is snapped to the editor's grid before being written with
                    // SetPoint, so the point moves in grid steps.
                    PointD point = _audiometryEditor.Data.SnapToGrid(e.X, e.Y);

                    _audiometryEditor.Data.SetPoint(point.X, point.Y);
                }                
			}
		}

		/// <summary>
		/// A MiddleRight button returns at once; a left click closes an open popup, or, with no
		/// popup, commits the current point through SavePoint, which also refreshes the active
		/// delete button.
		/// </summary>
		private void AudiogramEditorDialogPresenter_MouseClick(object sender, MousePresenterEventArgs e)
		{
			if (e.Button == MouseButtons.MiddleRight)
			{
				return;
			}

			// Left mouse button
			if (e.Button == MouseButtons.Left)
			{
                if (((IAudiogramEditorDialogView)View).IsPopUpVisible)
                {
                    ((IAudiogramEditorDialogView)View).IsPopUpVisible = false;
                }
                else
                {
					_audiometryEditor.Data.SnapToGrid(e.X, e.Y);
                    
					SavePoint();
				}
			}
		}		

		/// <summary>
		/// Gets or sets flag that indicates if popup is visible.
		/// </summary>
		public bool IsPopUpVisible
		{
			get;
			set;
		}

		/// <summary>
		/// When the clicked button is not the active ear's, the other ear is activated first so the
		/// deletion and button refresh act on the active audiogram read after that switch.
		/// </summary>
		private void BtnDelete_Click(object sender, EventArgs e)
		{
			ITrigger button = sender as ITrigger;

			if (button != null)
			{
				if (button != this._btnDelete[_audiometryEditor.Data.ActiveSide])
				{
					this.SetActiveSide(Sides.Other(_audiometryEditor.Data.ActiveSide));
				}

				if (_audiometryEditor.Data.CanDeleteActiveAudiogram)
				{
					_audiometryEditor.Data.DeleteActiveAudiogram();

					this.UpdateDeleteButton();
				}
			}
		}

        /// <summary>
        /// Only the left data changes here, so only the left delete button is refreshed; nothing
        /// happens when the editor refuses the copy.
        /// </summary>
        private void BtnCopyCurveRightToLeft_Click(object sender, EventArgs e)
        {
            if (_audiometryEditor.Data.CanCopyActiveCurve(Side.Right, Side.Left))
            {
                _audiometryEditor.Data.CopyActiveCurve(Side.Right, Side.Left);

                this.UpdateDeleteButton(Side.Left);
            }
        }

        /// <summary>
        /// Mirror of the right-to-left copy: only the right delete button is refreshed.
        /// </summary>
        private void BtnCopyCurveLeftToRight_Click(object sender, EventArgs e)
        {
            if (_audiometryEditor.Data.CanCopyActiveCurve(Side.Left, Side.Right))
            {
                _audiometryEditor.Data.CopyActiveCurve(Side.Left, Side.Right);

                this.UpdateDeleteButton(Side.Right);
            }
        }

        private void OfficeAudiometry_Changed(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Only the active side's graph follows the cursor; SetupActiveSide turns crosshairs off on
        /// the other graph when both ears are shown.
        /// </summary>
        private void AudiometryEditor_CursorChanged(object sender, EventArgs e)
        {
            _graphs[this._audiometryEditor.Data.ActiveSide].AudioGraph.MoveCrosshairsTo(this._audiometryEditor.Data.Frequency, this._audiometryEditor.Data.Level);
        }

        private void DeregisterGraphEvents(Side side)
        {
                this._graphs[side].AudioGraph.MouseMove -= this.AudioGraph_MouseMove;
        }
        
        private void RegisterGraphEvents(Side side)
        {
                this._graphs[side].AudioGraph.MouseMove += this.AudioGraph_MouseMove;
        }              
       
		/// <summary>
		/// A known selector id sets the cached and editor curve types and the copy buttons'
		/// tooltips; an unknown id changes none of these but still reaches the graph updates below.
		/// </summary>
		private void Sel1CurveSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.Item.Id == "HTL")
			{
				this._activeCurveType = AudiogramMeasurement.HTL;

				((IAudiogramEditorDialogView)View).SetCopyCurveButtonsToolTip(Tokens.BTN_TT_CM_COPY_HTL);

				_audiometryEditor.Data.ActiveCurveType = _activeCurveType;
			}
			else if (e.Item.Id == "BCL")
			{
				this._activeCurveType = AudiogramMeasurement.BCL;

				((IAudiogramEditorDialogView)View).SetCopyCurveButtonsToolTip(Tokens.BTN_TT_CM_COPY_BCL);

				_audiometryEditor.Data.ActiveCurveType = _activeCurveType;
			}
			else if (e.Item.Id == "UCL")
			{
				this._activeCurveType = AudiogramMeasurement.UCL;

				((IAudiogramEditorDialogView)View).SetCopyCurveButtonsToolTip(Tokens.BTN_TT_CM_COPY_UCL);

                _audiometryEditor.Data.ActiveCurveType = _activeCurveType;
			}
			            

            Side side = _audiometryEditor.Data.ActiveSide;

            // The active graph shows the chosen curve while the other graph's selection is
            // cleared, so at most one graph highlights a curve.
            _graphs[side].SelectedCurve = e.Item.Id;            

            _graphs[side].UpdateAudiogramData();

            _graphs[Sides.Other(side)].ClearCurveSelection();

            _graphs[Sides.Other(side)].UpdateAudiogramData();
		}

		/// <summary>
		/// With both ears available the inactive graph stays visible but loses crosshairs and curve
		/// selection; with one ear it is hidden and disabled. The active graph is then enabled,
		/// shows crosshairs, takes focus and adopts the selector's current item as its curve.
		/// </summary>
		private void SetupActiveSide(Side activeSide)
		{
			if (_audiometryEditor.Data.AvailableSides.Contains((Sides)activeSide))
			{
                if (_audiometryEditor.Data.AvailableSides.HasBoth)
                {
                    this._graphs[Sides.Other(activeSide)].AudioGraph.IsShowCrosshairs = false;

                    this._graphs[Sides.Other(activeSide)].ClearCurveSelection();

                    this._graphs[Sides.Other(activeSide)].UpdateAudiogramData();
                }
                else
                {
                    _graphs[Sides.Other(activeSide)].Hide();
                    _graphs[Sides.Other(activeSide)].audioGraph.Enabled = false;
                }
                                                            			
                this._graphs[activeSide].audioGraph.Enabled = true;
				this._graphs[activeSide].AudioGraph.IsShowCrosshairs = true;
				this._graphs[activeSide].AudioGraph.Focus();
                
                this._graphs[activeSide].SelectedCurve = sel1CurveSelection.SelectedItemId;                				

				this._graphs[activeSide].UpdateAudiogramData();
			}
			else
			{
                string message = string.Format("{0} is an invalid value. Must be Left or Right!", _audiometryEditor.Data.ActiveSide);
				throw new ArgumentOutOfRangeException("Active Side", message);
			}
		}

		/// <summary>
		/// Does nothing when the side is already active or only one ear exists; the editor's side
		/// is set before _activeCurveType is re-read and before SetupActiveSide, so both see the
		/// new side's state.
		/// </summary>
		private void SetActiveSide(Side activeSide)
		{
			if (_audiometryEditor.Data.ActiveSide != activeSide)
			{
				if (_audiometryEditor.Data.AvailableSides.HasBoth)
				{
					_audiometryEditor.Data.ActiveSide = activeSide;
                    this._activeCurveType = _audiometryEditor.Data.ActiveCurveType;

					this.SetupActiveSide(activeSide);
				}
			}
		}

		/// <summary>
		/// The delete button is refreshed after the save so it reflects CanDeleteActiveAudiogram as
		/// it reads after the new point is stored.
		/// </summary>
		private void SavePoint()
		{
			_audiometryEditor.Data.SavePoint();

			this.UpdateDeleteButton();
		}

		private void UpdateDeleteButton()
		{
			this.UpdateDeleteButton(_audiometryEditor.Data.ActiveSide);
		}

		/// <summary>
		/// Only the given side's button changes; its state is the editor's CanDeleteActiveAudiogram
		/// flag.
		/// </summary>
		private void UpdateDeleteButton(Side side)
		{
			this._btnDelete[side].Enabled = _audiometryEditor.Data.CanDeleteActiveAudiogram;
		}		

		/// <summary>
		/// Each popup command handler checks its Can flag, deletes, closes the popup and refreshes
		/// the active delete button; when the flag is false nothing happens and the popup stays
		/// open.
		/// </summary>
		private void CommandHandler_AudiogramEditorDeleteAudiogram(SimpleAction action)
		{
			if (_audiometryEditor.Data.CanDeleteActiveAudiogram)
			{
				_audiometryEditor.Data.DeleteActiveAudiogram();

				((IAudiogramEditorDialogView)this.View).IsPopUpVisible = false;

				this.UpdateDeleteButton();
			}
		}

		/// <summary>
		/// Same pattern as the audiogram handler, applied to the active curve.
		/// </summary>
		private void CommandHandler_AudiogramEditorDeleteCurve(SimpleAction action)
		{
			if (_audiometryEditor.Data.CanDeleteActiveCurve)
			{
				_audiometryEditor.Data.DeleteActiveCurve();

				((IAudiogramEditorDialogView)this.View).IsPopUpVisible = false;

				this.UpdateDeleteButton();
			}
		}

		/// <summary>
		/// Same pattern, applied to the active point.
		/// </summary>
		private void CommandHandler_AudiogramEditorDeletePoint(SimpleAction action)
		{
			if (_audiometryEditor.Data.CanDeleteActivePoint)
			{
				_audiometryEditor.Data.DeleteActivePoint();

				((IAudiogramEditorDialogView)this.View).IsPopUpVisible = false;

				this.UpdateDeleteButton();
			}
		}
	}
}
