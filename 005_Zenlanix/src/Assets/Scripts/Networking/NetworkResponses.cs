namespace Assets.Scripts.Networking
{
    /// <summary>
    /// Login and password outcomes reported by the account service; the order fixes each member's
    /// integer value.
    /// </summary>
    public enum NetworkResponses
    {
        /// <summary>
        /// /// No user found with the provided username
        /// </summary>
        UserNotFound,
        /// <summary>
        /// This user has blocked ability to log in
        /// </summary>
        UserBlocked,
        /// <summary>
        /// This user has not yet been activated
        /// </summary>
        UserAccountWaitingActivation,
        /// <summary>
        /// This indicates the user made a bad request possibly due to sub/obj mismatch
        /// </summary>
        UnknownError,
        /// <summary>
        /// Password typed doesn't match with stored current password
        /// </summary>
        PasswordNotMatching
    }
}
