/// <summary>
/// Describes one bundle by id, URL and version, with an optional hash and size in bytes that
/// default to null and 0; values are set only through the constructor.
/// </summary>
public class BundleInfo
{
    public BundleInfo(string bundleId, string bundleUrl, int bundleVersion, string bundleHash = null, long bundleSizeBytes = 0)
    {
        BundleId = bundleId;
        BundleUrl = bundleUrl;
        BundleVersion = bundleVersion;
        BundleSize = bundleSizeBytes;
        BundleHash = bundleHash;
    }

    public string BundleId { get; private set; }
    public string BundleUrl { get; private set; }
    public int BundleVersion { get; private set; }
    public long BundleSize { get; private set; }
    public string BundleHash { get; private set; }
}
