/*
 * Defines the exception types of the chip layer: an abstract base that records an error category
 * plus the source file and line of the code that created the exception, and one subclass per error
 * family with its own detail code. Each subclass constructor passes its fixed category to the
 * base. When the EXCEPTIONS bit is set in Globals.LogFlags and error logging is enabled, it logs
 * the message straight away. Logging therefore happens when the exception is constructed, whether
 * or not it is later thrown or caught.
 */
using System;
using Evvonex.Common;

namespace Fusion
{
    /// <summary>
    /// Abstract class for all chip exceptions
    /// </summary>
    public abstract class ChipException : System.Exception
    {
        #region Members
        /// <summary>
        /// Protected and also publicly settable through ErrorType, so the category given at
        /// construction can be changed afterwards.
        /// </summary>
        protected eERROR_TYPE _errorType;
        /// <summary>
        /// File and line of the code that created the exception, read from the call stack; they
        /// hold null and 0 when no debug symbols are available for that frame.
        /// </summary>
        private string _fileName;
        private int _lineNumber;
        #endregion Members

        #region Properties
        public eERROR_TYPE ErrorType
        {
            get { return _errorType; }
            set { _errorType = value; }
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public int LineNumber
        {
            get { return _lineNumber; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="errorType">Error type</param>
        public ChipException(string Message, eERROR_TYPE errorType) :
            base(Message)
        {
            _errorType = errorType;
            // Frame 0 is this constructor and frame 1 is the subclass constructor that chained to
            // it, so frame 2 is the code that created the exception; a deeper subclass chain would
            // shift this by one frame, and the true argument requests file and line information.
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(2, true);
            _fileName = frame.GetFileName();
            _lineNumber = frame.GetFileLineNumber();
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message </param>
        /// <param name="errorType">Error type</param>
        /// <param name="InnerException">Inner exception</param>
        public ChipException(string Message, eERROR_TYPE errorType, System.Exception InnerException) :
            base(Message, InnerException)
        {
            _errorType = errorType;
            // Same frame lookup as the constructor above; passing an inner exception does not
            // change which frame is recorded.
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(2, true);
            _fileName = frame.GetFileName();
            _lineNumber = frame.GetFileLineNumber();
        }

        #endregion Methods
    }

    /// <summary>
    /// Communication failures: ErrorType is fixed to COMMUNICATION and the detail code is in
    /// CommunicationError.
    /// </summary>
    public class CommunicationException : ChipException
    {
        #region Members

        private eCOMMUNICATION_ERRORS _communicationError;

        #endregion Members

        #region Properties

        public eCOMMUNICATION_ERRORS CommunicationError
        {
            get { return _communicationError; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="communicationError">communication error</param>
        public CommunicationException(string Message, eCOMMUNICATION_ERRORS communicationError) :
            base(Message, eERROR_TYPE.COMMUNICATION)
        {
            _communicationError = communicationError;
            
            // Logs only when the EXCEPTIONS bit is set and the logger accepts errors; because this
            // runs during construction, the entry is written even if the exception is never
            // thrown.
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="communicationError">communication error</param>
        /// <param name="InnerException">Inner exception</param>
        public CommunicationException(string Message, eCOMMUNICATION_ERRORS communicationError, 
                                        System.Exception InnerException) :
            base(Message, eERROR_TYPE.COMMUNICATION, InnerException)
        {
            _communicationError = communicationError;
            
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }
        #endregion Methods
    }

    /// <summary>
    /// Connection failures; ErrorType is also COMMUNICATION, so only the exception type or
    /// ConnectionError tells it apart from a CommunicationException.
    /// </summary>
    public class ConnectionException : ChipException
    {
        #region Members

        private eCONNECTION_ERRORS _connectionError;

        #endregion Members

        #region Properties

        public eCONNECTION_ERRORS ConnectionError
        {
            get { return _connectionError; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="connectionError">connection error</param>
        public ConnectionException(string Message, eCONNECTION_ERRORS connectionError) :
            base(Message, eERROR_TYPE.COMMUNICATION)
        {
            // The connection detail is stored before logging, so it is already set if the logger
            // reads this instance.
            _connectionError = connectionError;
            
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="connectionError">connection error</param>
        /// <param name="InnerException">Inner exception</param>
        public ConnectionException(string Message, eCONNECTION_ERRORS connectionError,
                                    System.Exception InnerException) :
            base(Message, eERROR_TYPE.COMMUNICATION, InnerException)
        {
            _connectionError = connectionError;
            
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// Effect failures, categorized as EFFECT_STATUS, with the effect state kept in EffectStatus.
    /// </summary>
    public class EffectException : ChipException
    {
        #region Members

        private eEFFECT_STATUS _effectStatus;

        #endregion Members

        #region Properties

        public eEFFECT_STATUS EffectStatus
        {
            get { return _effectStatus; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="effectStatus">Effect status</param>
        public EffectException(string Message, eEFFECT_STATUS effectStatus) :
            base(Message, eERROR_TYPE.EFFECT_STATUS)
        {
            _effectStatus = effectStatus;
            // Same logging condition as the other subclasses: the global EXCEPTIONS bit and an
            // enabled error level.
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="effectStatus">Effect status</param>
        /// <param name="InnerException">Inner exception</param>
        public EffectException(string Message, eEFFECT_STATUS effectStatus,
                                System.Exception InnerException) :
            base(Message, eERROR_TYPE.EFFECT_STATUS, InnerException)
        {
            _effectStatus = effectStatus;
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }
        #endregion Methods
    }

    /// <summary>
    /// Miscellaneous chip failures under CHIP_MISC_ERROR, with an optional extra numeric code.
    /// </summary>
    public class MiscChipException : ChipException
    {
        #region Members

        private eMISC_ERRORS _miscErrors;
        private int _additionalErrorCode;

        #endregion Members

        #region Properties

        public eMISC_ERRORS MiscErrors
        {
            get { return _miscErrors; }
        }

        /// <summary>
        /// 0 when a constructor without additionalErrorCode was used, so that case cannot be told
        /// apart from an explicit 0.
        /// </summary>
        public int AdditionalErrorCode
        {
            get { return _additionalErrorCode; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="miscErrors">Misc. error</param>
        public MiscChipException(string Message, eMISC_ERRORS miscErrors) :
            base(Message, eERROR_TYPE.CHIP_MISC_ERROR)
        {
            _miscErrors = miscErrors;
            // This overload takes no extra code, so it is set to 0.
            _additionalErrorCode = 0;
            
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="miscErrors">Misc. error</param>
        /// <param name="InnerException">Inner exception</param>
        public MiscChipException(string Message, eMISC_ERRORS miscErrors,
                                    System.Exception InnerException) :
            base(Message, eERROR_TYPE.CHIP_MISC_ERROR, InnerException)
        {
            _miscErrors = miscErrors;
            _additionalErrorCode = 0;
            
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="miscErrors">Misc. error</param>
        public MiscChipException(string Message, eMISC_ERRORS miscErrors, 
                    int additionalErrorCode) :
            base(Message, eERROR_TYPE.CHIP_MISC_ERROR)
        {
            _miscErrors = miscErrors;
            // Stored as given; no range is checked.
            _additionalErrorCode = additionalErrorCode;
            
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="miscErrors">Misc. error</param>
        /// <param name="InnerException">Inner exception</param>
        public MiscChipException(string Message, eMISC_ERRORS miscErrors,
                                    int additionalErrorCode, System.Exception InnerException) :
            base(Message, eERROR_TYPE.CHIP_MISC_ERROR, InnerException)
        {
            _miscErrors = miscErrors;
            _additionalErrorCode = additionalErrorCode;
            
            if (((Globals.LogFlags & eLOG_FLAGS.EXCEPTIONS) > 0) && Log.IsErrorEnabled)
            {
                Log.Error(this, Message);
            }
        }
        #endregion Methods
    }

}
