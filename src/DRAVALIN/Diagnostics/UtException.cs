/*
 * An exception that carries only a message, which it passes unchanged to Exception.
 */
using System;

namespace DRAVALIN.Diagnostics
{
    public class UtException : Exception
    {
        public UtException(string message) : base(message)
        {
        }
    }
}
