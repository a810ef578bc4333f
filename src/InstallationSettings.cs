namespace WeighbridgeModule
{
    /// <summary>
    /// This installation's settings, read from InstallationSettings.xml.
    /// </summary>
    public class InstallationSettings
    {
        public string SiteNumber { get; set; }
    }
}
