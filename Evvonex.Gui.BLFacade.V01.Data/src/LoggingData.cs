/*
 * Exposes the business layer's data logging switches to the GUI. Button visibility flags and the
 * logging info are read straight through, and enabling or disabling logging is forwarded to the
 * logging control, raising Changed only when the control reports success.
 */
using Evvonex.Bl.Fitting.Datalogging;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
	/// <summary>
	/// Implementation of the LoggingData
	/// </summary>
	internal class LoggingData : BaseData, ILoggingData
	{
		internal LoggingData(SessionNode session)
			: base(session)
		{
		}

		#region Implementation of ILoggingData

		/// <summary>
		/// This property, CanEnableLogging and the enabled getter and setter check for disposal
		/// first; the button flags read BlDataLogging without that check.
		/// </summary>
		public bool DisplayLoggingVisible { get { ThrowIfDisposed(); return BlDataLoggingControl.CanShowDataLogging(); } }
		public bool DisplayVCAdjustButtonVisible { get { return BlDataLogging.GetDisplayVCAdjustButtonVisible(); } }
		public bool DisplayFeedbackRiskButtonVisible { get { return BlDataLogging.GetDisplayFeedbackRiskButtonVisible(); } }
		public bool DisplayFineTuningProposalButtonVisible { get { return BlDataLogging.GetDisplayFineTuningProposalButtonVisible(); } }
		public bool DisplayInputDependentVCButtonVisible { get { return BlDataLogging.GetDisplayInputDependentVCButtonVisible(); } }
		public bool DisplayLoopGainFeedbackButtonVisible { get { return BlDataLogging.GetDisplayLoopGainFeedbackButtonVisible(); } }
		public bool DisplayUsageDurationButtonVisible { get { return BlDataLogging.GetDisplayUsageDurationButtonVisible(); } }

		public bool CanEnableLogging
		{
			get
			{
				ThrowIfDisposed();

				bool result = BlDataLoggingControl.CanEnableDataLogging();
				Evvonex.Common.Log.DebugDetails("LoggingData.CanEnableLogging  => {0}", result);
				return result;
			}
		}

		/// <summary>
		/// A null or empty info key yields null rather than a token.
		/// </summary>
		public Token? LoggingInfo
		{
			get
			{
				string key = BlDataLoggingControl.GetDataLoggingInfo();
				if (!string.IsNullOrEmpty(key))
				{
					return TranslationHelper.GetToken(key);
				}

				return null;
			}
		}

		public bool GetLoggingEnabled()
		{
			ThrowIfDisposed();

			bool result = BlDataLoggingControl.IsDataLoggingEnabled();
			Evvonex.Common.Log.DebugDetails("LoggingData.GetLoggingEnabled()  => {0}", result);
			return result;
		}

		public bool SetLoggingEnabled(bool enabled)
		{
			ThrowIfDisposed();

			bool result = BlDataLoggingControl.EnableDataLogging(enabled);
			Evvonex.Common.Log.DebugDetails("LoggingData.SetLoggingEnabled( {0} )  => {1}", enabled, result);
			// Listeners hear only about changes the control accepted.
			if (result)
			{
				RaiseChanged();
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Resolved through SessionData on each access rather than held here.
		/// </summary>
		private IDataLoggingControl BlDataLoggingControl { get { return SessionData.BlDataLoggingControl; } }
	}
}
