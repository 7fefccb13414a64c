using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// presenter of IProgramAssignmentSlotView
	/// this class is used for all slots 1 .. 4
	/// </summary>
	public partial class ProgramAssignmentSlotPresenter : BasePresenter
	{
		public ILabel lblHeader;
		public ILabel lblLanguages;
		public ITrigOne trig1Copy;
		public ITrigOne trig1Swap;
		public ITrigger btnDelete;
		public IText txbEdit;
		public IDropDownMenu ddmSelect;

		//-----------------------------------------------------------------------------
		public ProgramAssignmentSlotPresenter()
			: base()
		{
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// the id of this slot #1 .. #4
		/// </summary>
		public SlotId SlotId { get; private set; }
		
		//-----------------------------------------------------------------------------
		internal void Configure(SlotId blSlotId)
		{
			SlotId = blSlotId;
			// Subscribed once per Configure call and never unsubscribed here, so calling Configure
			// twice on one instance doubles every SlotDataChanged notification.
			Session.Fitting.Slots[SlotId].NodeChanged += SlotDataChanged;
		}
		
		//-----------------------------------------------------------------------------
		protected override void DoInitialize()
		{
			base.DoInitialize();
			
			// Copy, swap and delete are shown only when the slot collection allows them; the
			// handlers below still run if a trigger fires while hidden.
			trig1Copy.Visible = Session.Fitting.Slots.Data.CanCopySlots;
			trig1Swap.Visible = Session.Fitting.Slots.Data.CanSwapSlots;
			btnDelete.Visible = Session.Fitting.Slots.Data.CanDeleteSlots;
			
			ddmSelect.DroppingDown += DdmSelectOnDroppingDown;
			ddmSelect.SelectionChanged += DdmSelectSelectionChanged;
			
			trig1Copy.SelectionChanged += Trig1Copy_SelectionChanged;
			trig1Swap.SelectionChanged += Trig1Swap_SelectionChanged;
			
			btnDelete.Click += BtnDelete_Click;
		}
		
		SimpleCommand _saveCommand;
		
		protected override void OnActivate()
		{
			base.OnActivate();
			
			Session.Fitting.Slots.Active.NodeChanged += ActiveSlotChanged;
			
			// The shared Save command is looked up on every activation and must be unregistered in
			// OnDeactivate, or a deactivated slot would still save on Save.
			_saveCommand = Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.Save.ToString());
			_saveCommand.RegisterHandler(HandleSave);
			
			// Runs the slot-data handler once by hand so the view reflects the current slot before
			// the text box handlers are attached.
			SlotDataChanged(this, EventArgs.Empty);
			
			txbEdit.Leave += TxbEdit_Leave;
			txbEdit.ValueChanged += TxbEdit_ValueChanged;
		}

		//-----------------------------------------------------------------------------
		protected override void OnDeactivate()
		{
			// Handlers are removed before the final SaveBlData so that saving cannot re-enter
			// through the text box events.
			txbEdit.ValueChanged -= TxbEdit_ValueChanged;
			txbEdit.Leave -= TxbEdit_Leave;

			_saveCommand.UnregisterHandler(HandleSave);
			
			Session.Fitting.Slots.Active.NodeChanged -= ActiveSlotChanged;
			
			// Pending comment edits are written back on deactivation, inside their own undo step.
			SaveBlData();
			
			base.OnDeactivate();
		}

		//-----------------------------------------------------------------------------
		public event EventHandler BeforeAction;
		/// <summary>
		/// Raised before copy, swap, delete and new-program actions so listeners can prepare;
		/// AfterAction is raised even when the user declines a delete.
		/// </summary>
		public void OnBeforeAction()
		{
			if (BeforeAction != null) BeforeAction(this, EventArgs.Empty);
		}

		//-----------------------------------------------------------------------------
		public event EventHandler AfterAction;
		public void OnAfterAction()
		{
			if (AfterAction != null) AfterAction(this, EventArgs.Empty);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// copies values from view controls into backend data
		/// </summary>
		public void SaveBlData()
		{
			var view = (IProgramAssignmentSlotView)this.View;
			ISlotData slotData = Session.Fitting.Slots[SlotId].Data;
			
			//should only save data if user actually modified something
			//NOTE: View updates on selection change of drop down menu!
			// comment is also set while loading a fitting from file
			
			string contentCommentOriginal = slotData.GetContentDescription();
			// Compared with the backend value so that reloading a fitting, which also sets the
			// comment, does not produce a spurious undo step.
			string contentCommentModified = view.Comment;
			if (contentCommentOriginal != contentCommentModified)
			{
				// only perform setContentDescription if something actually was changed
				// null and empty are treated as the same
				if (!(string.IsNullOrEmpty(contentCommentOriginal) 
				   && (string.IsNullOrEmpty(contentCommentModified))))
				{
					// this prevents "select other in ddm => creates content and assigns => reassigns original comment - creates bl-undo step right after another
					using (Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_COMMENT))
					{
						// Wrapped in its own undo scope so each comment change is a single
						// undoable step.
						slotData.SetContentDescription(contentCommentModified, false);
					}
				}
			}
		}

		/// <summary>
		/// copies values from view controls into backend data
		/// </summary>
		public void SaveBlDataNoUndo()
		{
			var view = (IProgramAssignmentSlotView)this.View;
			ISlotData slotData = Session.Fitting.Slots[SlotId].Data;

			//should only save data if user actually modified something
			//NOTE: View updates on selection change of drop down menu!
			// comment is also set while loading a fitting from file

			string contentCommentOriginal = slotData.GetContentDescription();
			string contentCommentModified = view.Comment;
			if (contentCommentOriginal != contentCommentModified)
			{
				// only perform setContentDescription if something actually was changed
				// null and empty are treated as the same
				if (!(string.IsNullOrEmpty(contentCommentOriginal)
				   && (string.IsNullOrEmpty(contentCommentModified))))
				{

					// Same comparison as SaveBlData but writes outside any undo scope, so the
					// change joins whatever undo scope the caller has open, if any.
					slotData.SetContentDescription(contentCommentModified, false);
				}
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// fills the drop down menu with the contents that can be assigned to this slot
		/// </summary>
		private void DdmSelectOnDroppingDown(object sender, Evvonex.Common.EventArgs<System.Collections.Generic.IDictionary<Tuple<string, Token>, object>> args)
		{
			IDictionary<Tuple<string, Token>, object> list = Session.Fitting.Slots[SlotId].Data.AssignableContents;
			foreach(KeyValuePair<Tuple<string, Token>, object> loPair in list)
			{
				// Entries are appended to the caller's dictionary; a key already present there
				// makes Add throw.
				args.Data.Add(loPair);
			}
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// user selected a program or hearing aid from combo or list box, create and assign it
		/// </summary>
		private void DdmSelectSelectionChanged(object sender, Evvonex.Common.EventArgs<IList<string>> args)
		{
			// this handler is called when user selects program or hearing aid from combo box
			var selectedItemList = args.Data;
			ISlotData slotData = Session.Fitting.Slots[SlotId].Data;

			// do this here, otherwise the following AssignContent command will fail in BL 
			slotData.AmplificationTargetChoiceId = (selectedItemList.Count > 1) ? selectedItemList[1] : "";

			// IndexOf returns -1 when the selected id is not in the assignable list, and that -1
			// is passed on unchecked.
			int index = slotData.AssignableContentIdList.IndexOf(selectedItemList[0]);

			// Confirmation is asked only when the backend reports existing content would be
			// overwritten; declining skips both Before and After events.
			if (!slotData.MustAskForConfirmationToAssignContent(index)  ||
				GetUserConfirmation(Tokens.MSG_PROGASSIGN_WARNING_OVERWRITE_WITH_NEW))
			{
				OnBeforeAction();
				using (Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_NEW_PROGRAM))
				{
					// The wait cursor is switched on inside the undo scope and is not reset here.
					Context.ShowWaitCursor(true);
					slotData.AssignContent(index);
				}
				OnAfterAction();
			}
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// handler called when user wants to copy currently assigned program/hearing aid to another slot
		/// </summary>
		private void Trig1Copy_SelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			ISlotData slotData = Session.Fitting.Slots[SlotId].Data;
			
			// Target index is looked up by the chosen token's value in CopyContentTargets; the
			// same index is used for the confirmation check and the copy.
			int index = slotData.CopyContentTargets.IndexOf(args.Item.Token.Value);
			
			//ask if user wants to override existing content (if any)
			if (!slotData.MustAskForConfirmationToCopyContentTo(index) || 
				GetUserConfirmation(Tokens.MSG_PROGASSIGN_WARNING_OVERWRITE_WITH_COPY))
			{
				OnBeforeAction();
				
				using (this.Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_COPY_PROGRAM))
				{
					Context.ShowWaitCursor(true);
					slotData.CopyContentTo(index);
				}
				
				OnAfterAction();				
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// handler called when user wants to swap currently assigned program/hearing aid with another slot
		/// </summary>
		private void Trig1Swap_SelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			// Swap asks no confirmation, unlike copy, assign and delete.
			OnBeforeAction();
			
			using (Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_SWAP_PROGRAM))
			{
				Context.ShowWaitCursor(true);
				Session.Fitting.Slots[SlotId].Data.SwapContentWith(
					Session.Fitting.Slots[SlotId].Data.SwapContentTargets.IndexOf(args.Item.Token.Value));
			}
			
			OnAfterAction();
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// handler called when user wants to remove currently assigned program/hearing aid
		/// </summary>
		private void BtnDelete_Click(object sender, System.EventArgs args)
		{
			OnBeforeAction();

			// The comment is saved before removal so an edited comment is not lost before the
			// content is removed.
			SaveBlData();
			
			ISlotData slotData = Session.Fitting.Slots[SlotId].Data;
			
			if (!slotData.MustAskForConfirmationToRemoveContent()  || 
				GetUserConfirmation(Tokens.MSG_PROGASSIGN_WARNING_DELETE))
			{
				using (Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_DELETE_PROGRAM))
				{
					Context.ShowWaitCursor(true);
					Session.Fitting.Slots[SlotId].Data.RemoveContent();
				}
			}
			
			OnAfterAction();
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// used to update BL data after user changed editable content in text box
		/// </summary>
		private void TxbEdit_Leave(object sender, System.EventArgs e)
		{
			SaveBlData();
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// called when the text in the edit box changes
		/// </summary>
		private void TxbEdit_ValueChanged(object sender, System.EventArgs e)
		{
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// called when the active slot changes
		/// </summary>
		private void ActiveSlotChanged(object sender, System.EventArgs e)
		{
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// fills slot assignment combobox
		/// </summary>
		private static void FillItems(ITrigOne control, IList<Token> contentList)
		{
			control.Items.Clear();
			foreach(Token item in contentList)
			{
				// Items are cleared first so repeated calls do not accumulate entries.
				control.Items.AddToken(item);
			}
		}

		private void HandleSave(SimpleAction action)
		{
			SaveBlData();
		}		
	}
}
