// Stands in for SharePoint, the host program that loads the field type: only the members that
// src/ calls, worked out from those callers.
using System;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// A value that a field refuses; its message is shown beside the field.
    /// </summary>
    public class SPFieldValidationException : Exception
    {
        public SPFieldValidationException(string message) : base(message) { }

        public SPFieldValidationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
