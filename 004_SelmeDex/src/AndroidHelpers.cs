/*
 * Defines a user-profile record kept in a local SQLite table, plus several exception types that
 * signal missing or failed conditions by their type. SQLite assigns the record's ID when a row is
 * inserted; the other properties are plain columns filled from the profile data. Each exception
 * class adds no members of its own and only passes an optional message and inner exception to the
 * base Exception, so callers tell the conditions apart with catch clauses by type.
 */
using System;

using SQLite;

namespace SelmeDex
{
    /// <summary>
    /// One user's profile as a flat row. Each public property maps to a column of the same name.
    /// </summary>
    public class GetInfoResponse
    {
        /// <summary>
        /// Local row key generated by SQLite on insert. It is separate from UserID below, so one
        /// user can be stored under different local IDs across inserts.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// User identifier as given by the profile data, stored as a plain column with no
        /// uniqueness rule on it.
        /// </summary>
        public int UserID { get; set; }
        public string UserGuid { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public bool Activated { get; set; }
        public string RegisteredFrom { get; set; }
        public int LoginsCount { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset LastLogin is DateTime.MinValue rather than null;
        /// the same holds for Created, LastActiveOn and BirthDay.
        /// </summary>
        public DateTime LastLogin { get; set; }
        public string NotificationMethod { get; set; }
        public string PhoneNumber { get; set; }
        public string AvatarImagePath { get; set; }
        /// <summary>
        /// Zero when not set; nothing here keeps it consistent with BirthDay.
        /// </summary>
        public int YearOfBirth { get; set; }
        public string Gender { get; set; }

        /// <summary>
        /// New zip code property, only used in SessionAppCreateUserResponse
        /// </summary>
		public string ZipCode { get; set; }

        /// <summary>
        /// New country property, only used in SessionAppCreateUserResponse
        /// </summary>
		public string Country { get; set; }

		public bool SharingReady { get; set; }
        public int PlayerLevelID { get; set; }
        public int DivisionID { get; set; }
        public string Handicap { get; set; }
        /// <summary>
        /// Kept as text, not a bool, so whatever string arrives is stored unchanged and readers
        /// must interpret it.
        /// </summary>
        public string Blocked { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Stored as a string like Blocked, so an empty or null value and a marker text are
        /// different states for readers.
        /// </summary>
        public string Deleted { get; set; }

		/// <summary>
		/// Display text stored next to PlayerLevelID; the two are written independently and nothing
		/// here links them.
		/// </summary>
		public string PlayerLevel { get; set; }
		/// <summary>
		/// Division name, paired with DivisionID in the same way.
		/// </summary>
		public string Division { get; set; }

		public string Handedness { get; set; }
		public bool Starred { get; set; }
        public DateTime LastActiveOn { get; set; }
        public DateTime BirthDay { get; set; }

    }

    /// <summary>
    /// The attribute, together with the protected SerializationInfo constructor, lets runtime
    /// formatter serialization carry this exception across boundaries.
    /// </summary>
    [Serializable]
    class NotAuthorizedException : Exception
    {
        public NotAuthorizedException()
        {
        }

        public NotAuthorizedException(string message) : base(message)
        {
        }

        public NotAuthorizedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Called by the serialization infrastructure when rebuilding the exception from stored
        /// data, not by application code.
        /// </summary>
        protected NotAuthorizedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Signals that a requested user could not be found; it has the same four constructors as the
    /// other exception types here.
    /// </summary>
    class UserNotFoundException : Exception
    {
        public UserNotFoundException()
        {
        }

        public UserNotFoundException(string message) : base(message)
        {
        }

        public UserNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UserNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Signals that the calling-application value needed for a request was absent.
    /// </summary>
    [Serializable]
    class CallerApplicationMissingException : Exception
    {
        public CallerApplicationMissingException()
        {
        }

        public CallerApplicationMissingException(string message) : base(message)
        {
        }

        public CallerApplicationMissingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CallerApplicationMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Signals that no connection channel was available or given.
    /// </summary>
    [Serializable]
    class ConnectionChannelMissingException : Exception
    {
        public ConnectionChannelMissingException()
        {
        }

        public ConnectionChannelMissingException(string message) : base(message)
        {
        }

        public ConnectionChannelMissingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ConnectionChannelMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Signals that a required software version value was absent.
    /// </summary>
    [Serializable]
    class SoftwareVersionMissingException : Exception
    {
        public SoftwareVersionMissingException()
        {
        }

        public SoftwareVersionMissingException(string message) : base(message)
        {
        }

        public SoftwareVersionMissingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SoftwareVersionMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Signals that a required application ID was absent.
    /// </summary>
    [Serializable]
    class ApplicationIDMissingException : Exception
    {
        public ApplicationIDMissingException()
        {
        }

        public ApplicationIDMissingException(string message) : base(message)
        {
        }

        public ApplicationIDMissingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ApplicationIDMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Signals that required machine information was absent.
    /// </summary>
    [Serializable]
    class MachineInfoMissingException : Exception
    {
        public MachineInfoMissingException()
        {
        }

        public MachineInfoMissingException(string message) : base(message)
        {
        }

        public MachineInfoMissingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected MachineInfoMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
