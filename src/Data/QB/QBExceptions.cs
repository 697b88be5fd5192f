using System;
using NorviDex.Common;
using NorviDex.Resources;

namespace NorviDex.Data.QB
{
    /// <summary>
    /// Keeps its own message field and overrides Message; the base exception message and the inner
    /// exception are never set.
    /// </summary>
    public class QBExceptions : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NorviDex.Data.QB.QBExceptions"/> class.
        /// </summary>
        public QBExceptions() : base() { }

        /// <summary>
        /// The message.
        /// </summary>
        private string message;

        /// <summary>
        /// Initializes a new instance of the <see cref="NorviDex.Data.QB.QBExceptions"/> class.
        /// </summary>
        /// <param name="message"></param>
        public QBExceptions(string message)
            : base()
        {
            // This and the two-argument constructor set the message. After the parameterless one
            // Message returns null, and setDefaultErrorCode matches it as an empty message.
            this.message = message;

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorviDex.Data.QB.QBExceptions"/> class.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public QBExceptions(string message, Exception innerException)
            : base()
        {
            this.message = message;
        }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public ErrorCodes ErrorCode //  错误类型
        {
            get
            {
                return errorCode;
            }
            set
            {
                errorCode = value;
            }
        }
        /// <summary>
        /// The error code.
        /// </summary>
        private ErrorCodes errorCode;

        /// <summary>
        /// Set Default ErrorCode.
        /// </summary>
        public void setDefaultErrorCode()
        {
            string message = this.message ?? string.Empty;
            // Matches are tried in this order and the first substring match wins. A message
            // holding several known texts gets the earliest code.
            if (message.Contains(ConstStrings.MessageXMLError))
            {
                this.ErrorCode = ErrorCodes.XMLError;
                return;
            }
            if (message.Contains(ConstStrings.MessageQBNotOpen))
            {
                this.ErrorCode = ErrorCodes.QBNotOpen;
                return;
            }
            if (message.Contains(ConstStrings.MessageNoPermission))
            {
                this.ErrorCode = ErrorCodes.NoPermission;
                return;
            }
            if (message.Contains(ConstStrings.MessageNotAutomaticallyLogin))
            {
                this.ErrorCode = ErrorCodes.NotAutomaticallyLogin;
                return;
            }
            if (message.Contains(ConstStrings.MessageQBAccessDenied))
            {
                this.ErrorCode = ErrorCodes.MessageQBAccessDeny;
                return;
            }
            if (message.Contains(ConstStrings.MessageFileNotAccessible))
            {
                this.ErrorCode = ErrorCodes.MessageFileNotAccessible;
                return;
            }
            if (message.Contains(ConstStrings.MessageModalDialogOpen))
            {
                this.ErrorCode = ErrorCodes.MessageModalDialogOpen;
                return;
            }
            //三匹配异常
            if (message.Contains(ConstStrings.ThreeWayMatchFailedMissingDimensionBill))
            {
                this.ErrorCode = ErrorCodes.ThreeWayMatchFailedMissingDimensionBill;
                return;
            }
            if (message.Contains(ConstStrings.ThreeWayMatchFailedMissingDimensionIR))
            {
                this.ErrorCode = ErrorCodes.ThreeWayMatchFailedMissingDimensionIr;
                return;
            }
            // This keeps MessageServerSiderError only when it was already set beforehand;
            // otherwise an unmatched message falls back to InteropServicesCOMException.
            if (ErrorCodes.MessageServerSiderError == errorCode)
            {
                this.ErrorCode = ErrorCodes.MessageServerSiderError;
                return;
            }
            this.ErrorCode = ErrorCodes.InteropServicesCOMException;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public override string Message
        {
            get
            {
                return message;
            }
        }
    }
}
