namespace scr1000_gui.classes
{
    /// <summary>
    /// The two forms every part of the program reaches: the main window and the debug log.
    /// clsMain.Main sets both at start-up.
    /// </summary>
    static class clsGlobal
    {
        public static MainForm g_MainForm;
        public static CommonForms.DebugLog g_DebugLog;
    }
}
