/*
 * Sealed RenneToException subtype for course activation failures; it adds no state and passes its
 * arguments to the base constructors.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class CourseActivationException : RenneToException
    {
        public CourseActivationException()
        {
        }

        public CourseActivationException(string message)
            : base(message)
        {
        }

        public CourseActivationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
