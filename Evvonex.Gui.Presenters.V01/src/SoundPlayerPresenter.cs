/*
 * Shows a dialog whose combo box lists the .wav files in a fixed sound folder. Callers can use
 * FilesExist to check beforehand that the folder has any. The list is filled once the view exists.
 * Each entry holds the file's full path, and its label token is the file name without its
 * extension. While the dialog is alive, the File Exit command is routed to closing it.
 */
using System;
using System.IO;
using System.Linq;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public class SoundPlayerPresenter : BaseDialogPresenter
	{
		/// <summary>
		/// Resolved once, at type initialization, from the process's current directory at that
		/// moment.
		/// </summary>
		private static readonly string _pathToFiles =
			Environment.CurrentDirectory + @"..\..\..\"
			+ @"LegacyOasisPlus\Config\Database\SoundMaster";
		private const string _fileMask = "*.wav";

		public ISelectOne cbxSounds;

		public static bool FilesExist()
		{
			DirectoryInfo direcotry = new DirectoryInfo(_pathToFiles);
			// True only when the folder exists and holds at least one file matching the mask.
			return (direcotry.Exists && direcotry.EnumerateFiles(_fileMask).Any());
		}

		protected override void DoInitialize()
		{
			// Registers the File Exit command to close this dialog; DoDisposeManagedResources
			// unregisters the same handler.
			base.DoInitialize();

			// Command handler for menu item File | Exit
			Context.RegisterSimpleCommand(Constants.Commands.File_Exit, CommandHandler_ClosingFittingSession);
		}

		protected override void DoInitializeAfterView()
		{
			base.DoInitializeAfterView();
			DirectoryInfo direcotry = new DirectoryInfo(_pathToFiles);
			foreach (FileInfo file in direcotry.EnumerateFiles(_fileMask))
			{
				// Cutting the last four characters removes ".wav"; for example, "chime.wav"
				// becomes the token id "chime".
				cbxSounds.Items.Add(new Item(file.FullName, Token.FromId(file.Name.Substring(0, file.Name.Length - 4))));
			}
		}

		protected override void DoDisposeManagedResources()
		{
			// Unregisters before the base disposal so the command no longer reaches a disposed
			// presenter.
			Context.UnregisterSimpleCommand(Constants.Commands.File_Exit, CommandHandler_ClosingFittingSession);
			base.DoDisposeManagedResources();
		}

		private void CommandHandler_ClosingFittingSession(SimpleAction action)
		{
			Close();
		}
	}
}
