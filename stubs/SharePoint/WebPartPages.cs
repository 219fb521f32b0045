// Stand-in for SharePoint's server object model: the web part manager of a page, whose web parts the page keeps.
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;

namespace Microsoft.SharePoint.WebPartPages
{
    public class SPLimitedWebPartManager : IDisposable
    {
        internal SPFile file;

        public List<WebPart> WebParts => file.WebParts;

        public void AddWebPart(WebPart webPart, string zoneId, int zoneIndex)
        {
            file.WebParts.Insert(zoneIndex, webPart);
            file.Zones[webPart] = zoneId;
        }

        public void DeleteWebPart(WebPart webPart)
        {
            file.WebParts.Remove(webPart);
            file.Zones.Remove(webPart);
        }

        public string GetZoneID(WebPart webPart) => file.Zones[webPart];

        public void Dispose() { }
    }
}
