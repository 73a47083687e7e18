namespace SYSATRO.Adfs2
{
    /// <summary>
    /// Define the Adfs2 PsSnapIn Name
    /// </summary>
    public static class PsSnapInNames
    {
        /// <summary>
        /// Adfs2 PsSnapIn
        /// </summary>
        public const string ADFS2 = "microsoft.adfs.powershell";
    }
}
