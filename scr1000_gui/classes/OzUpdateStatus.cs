namespace scr1000_gui.classes
{
    /// <summary>
    /// Values of OzConfigParam.IsUpdated: whether the target's value of a parameter is known and
    /// current. Ordered so that "less than UPDATED" means not current.
    /// </summary>
    public static class OzUpdateStatus
    {
        public const int NOT_AVAILABLE = -1;
        public const int NOT_UPDATED = 0;
        public const int UPDATED = 1;
    }
}
