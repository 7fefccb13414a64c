/*
 * Registers the client-manager commands (print, audiogram print, client export, homepage and help)
 * on the shared context at initialization, and removes the same handler pairs at disposal. These
 * sit on top of the base CommandHandlers registrations. Export and audiogram print open a
 * presenter by name, show it and dispose it. Print, help and homepage forward to static handlers
 * in PrefittingCommandHandlers. It also turns off the exit confirmation, so the base SafeToClose
 * handling answers OK without asking.
 */
using System;

using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public class ClientManagerCommandHandlers : CommandHandlers
	{
		public ClientManagerCommandHandlers (Presenter owner):
			base (owner)
		{
		}

		#region DoInitialize, DoDispose methods
		protected override void DoInitialize ()
		{
			// The base registers its commands first, and disposal works in reverse by
			// unregistering here before calling the base.
			base.DoInitialize ();

			using (Performance.Scope scope = Performance.GetScope (Log.TraceLevel.Info, "Registering the global command handlers."))
			{
				try
				{
					Context.RegisterSimpleCommand (Constants.Commands.Print, CommandHandler_Print);
					Context.RegisterSimpleCommand (Constants.Commands.PRINT_AUDIOGRAM, CommandHandler_PrintAudiogram);
					Context.RegisterSimpleCommand (Constants.Commands.ExportClients, CommandHandler_ExportClients);
					Context.RegisterSimpleCommand (Constants.Commands.Homepage, CommandHandler_OpenHomepage);
					// Help is the only complex command here, so it uses the complex registration
					// and its handler takes a ComplexAction.
					Context.RegisterComplexCommand (Constants.Commands.Help, CommandHandler_OpenHelp);
				}
				catch ( Exception e )
				{
					Log.Error (e, "Failed to register the global command handlers.");
					// A bare throw keeps the original stack trace, so initialization fails after
					// the error is logged.
					throw;
				}
			}
		}

		protected override void DoDisposeManagedResources ()
		{
			using (Performance.Scope scope = Performance.GetScope (Log.TraceLevel.Info, "Unregistering the global command handlers."))
			{
				try
				{
					// Each command and handler pair removed here matches one registered in
					// DoInitialize; only the order differs.
					Context.UnregisterComplexCommand (Constants.Commands.Help, CommandHandler_OpenHelp);
					Context.UnregisterSimpleCommand (Constants.Commands.Homepage, CommandHandler_OpenHomepage);
					Context.UnregisterSimpleCommand (Constants.Commands.Print, CommandHandler_Print);
					Context.UnregisterSimpleCommand (Constants.Commands.PRINT_AUDIOGRAM, CommandHandler_PrintAudiogram);
					Context.UnregisterSimpleCommand (Constants.Commands.ExportClients, CommandHandler_ExportClients);
				}
				catch (Exception e)
				{
					Log.Error (e, "Failed to unregister the global command handlers.");
					throw;
				}
			}

			base.DoDisposeManagedResources ();
		}
		#endregion DoInitialize, DoDispose methods

		protected override bool MustDisplayConfirmationDialogOnExit
		{
			get
			{
				// Returning false makes the base SafeToClose handler skip the main-thread
				// confirmation and report result 1 and user-informed 1.
				return false;
			}
		}
		#region CommandHandlers
		#region Personal Information
		#region Print
		private void CommandHandler_Print (SimpleAction action)
		{
			PrefittingCommandHandlers.CommandHandler_Print(Owner);
		}
		#endregion Print

		#region PrintAudiogram
		private void CommandHandler_PrintAudiogram (SimpleAction action)
		{
			// The selected client's audiogram report, printed on the printer the user chooses.
			using (var report = (IReport)PresenterProvider.CreatePresenter<BasePresenter> ("NoahAudiogramReport", Owner))
			{
				report.ShowPrintDialog ();
			}
		}
		#endregion PrintAudiogram

		#region ExportClients
		private void CommandHandler_ExportClients(SimpleAction action)
		{
			// The presenter is created and initialized by name, shown, and disposed by the using
			// block after Show returns.
			using (ExportDialogPresenter newPresenter = PresenterProvider.CreateAndInitializePresenter<ExportDialogPresenter>("ExportDialogPresenter", Owner))
			{
				newPresenter.Show();
			}
		}
		#endregion ExportClients
		#endregion Personal Information

		#region Help
		private static void CommandHandler_OpenHelp (ComplexAction action)
		{
			PrefittingCommandHandlers.CommandHandler_OpenHelp(action);
		}

		private static void CommandHandler_OpenHomepage (SimpleAction action)
		{
			PrefittingCommandHandlers.CommandHandler_OpenHomepage(action);
		}
		#endregion Help
		#endregion CommandHandlers
	}
}
