// Stand-in for SharePoint's server API: the farm, with the build version the web part reads.
using System;
namespace Microsoft.SharePoint.Administration
{
    public class SPFarm
    {
        public static SPFarm Local { get; } = new SPFarm();

        // SharePoint 2016 and later; a test sets 14.0 to play SharePoint 2010
        public Version BuildVersion { get; set; } = new Version(16, 0);
    }
}
