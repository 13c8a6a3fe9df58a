/*
 * Declares the static class AssetBundleDataHelper, which has no members.
 */
using Beltelio;
using Beltelio.Diagnostics;


namespace Solnelix.Models
{
    public static class AssetBundleDataHelper
    {
    }
}
