/*
 * Exception whose parameterless constructor carries a fixed message saying the constructor may
 * only be used at design time.
 */
using System;

namespace ObleMex.Core.Presentation.Exceptions {
    public class DesignTimeConstructorException : Exception {
        public DesignTimeConstructorException() : base("This constructor can be only instantiated in design time") {
            
        }

        /// <summary>
        /// Lets the caller replace that fixed message with its own.
        /// </summary>
        public DesignTimeConstructorException(string message) : base(message) {
            
        }

        public DesignTimeConstructorException(string message, Exception innerException) : base(message, innerException) {
            
        }
    }
}
