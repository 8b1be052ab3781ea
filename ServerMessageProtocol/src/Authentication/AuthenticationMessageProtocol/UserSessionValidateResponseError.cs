namespace Authentication.AuthenticationMessageProtocol
{
    /// <summary>
    /// Outcome of a session check. It travels as its int value.
    /// </summary>
    public enum UserSessionValidateResponseError
    {
        None = 0,
        SessionInvalid = 1,
        SessionExpired = 2
    }
}
