namespace CommonForms
{
    /// <summary>
    /// Message levels, lowest first. DebugLog shows a message when its level is at or above
    /// DebugLog.LogLevel, so Any shows everything and the error levels show at every setting.
    /// The number is saved as an int setting.
    /// </summary>
    public enum DebugLogLevel
    {
        Any = 0,
        Low = 1,
        LOG_INFO = 2,
        LOGGER_INFORM = 3,
        Med = 4,
        Warring = 5,
        High = 6,
        DLL_ERROR = 7,
        ERROR = 8,
        Error = 9,
        ErrorLevel4 = 10
    }
}
