/*
 * Exception type carrying only a message, thrown by conversion helpers.
 */
using System;

using Kouteizu.DataType;

namespace Kouteizu.NetworkCommand.Helper
{
    public class ConverterException : Exception
    {
        public ConverterException(String message) : base(message)
        {

        }
    }
}
