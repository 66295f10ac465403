namespace WelbeVia
{
    /// <summary>
    /// The editions; each has its own logo, title and skin (SkinHelper.setVersionType).
    /// Standred shows the standard logo and the vendor network features.
    /// </summary>
    public enum VersionType
    {
        Standred,
        TP8S_Special,
        SolnoLix,
        Custom,
        Telbetor,
        CA
    }
}
