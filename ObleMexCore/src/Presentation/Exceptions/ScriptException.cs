/*
 * Exception that can carry one extra object of any type, alongside the usual message and inner
 * exception.
 */
using System;

namespace ObleMex.Core.Presentation.Exceptions {
    public class ScriptException : Exception {
        /// <summary>
        /// Only the four-argument constructor sets this; the other constructors leave it null.
        /// </summary>
        public object Parameter { get; }

        public ScriptException() {}

        public ScriptException(string message) : base(message) {}

        public ScriptException(string message, Exception innerException) : base(message, innerException) {}
        public ScriptException(string message, Exception innerException, object parameter) : base(message, innerException) {
            Parameter = parameter;
        }
    }
}
