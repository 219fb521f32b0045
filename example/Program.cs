/*
 * Sets up an in-memory root web with a Schedule list template, a Schedule list holding a Title
 * field and one available page layout, then runs each command-line argument as a step. "activate"
 * and "deactivate" call WebFeatureReceiver on that web, and any other argument becomes a list item
 * whose page is then looked up and printed. After every step the web parts of the page in question
 * are listed, with counts and navigation flags for default.aspx.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using System.Web.UI.WebControls.WebParts;

namespace welvizo.tvshowschedulesite
{
    // Plays SharePoint's part: builds a schedule site, then runs each argument as a step.
    public static class Program
    {
        public static void Main(string[] args)
        {
            SPWeb web = new SPSite("http://localhost/").RootWeb;
            web.ListTemplates["Schedule"] = new SPListTemplate { Type = (SPListTemplateType)10001 };
            SPList list = web.Lists["Schedule"] = new SPList(web);
            list.Fields["Title"] = new SPField();
            // GetPublishingWeb caches its result on the web, so the receiver's own call later sees
            // these layouts and sets the flags printed below.
            PublishingWeb pweb = PublishingWeb.GetPublishingWeb(web);
            pweb.SetAvailablePageLayouts(new[] { new PageLayout { Title = "Blank Web Part Page" } }, false);
            SPFeatureReceiverProperties feature = new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = web } };

            foreach (string arg in args)
            {
                Console.WriteLine("> " + arg);
                // Activation steps keep this name, so they report on the home page.
                string name = "default.aspx";
                if (arg == "activate")
                    new WebFeatureReceiver().FeatureActivated(feature);
                else if (arg == "deactivate")
                    new WebFeatureReceiver().FeatureDeactivating(feature);
                else
                {
                    // An argument with fewer than three comma-separated values throws at values[1]
                    // or values[2]; extra values are ignored.
                    string[] values = arg.Split(',');
                    SPListItem item = list.AddItem();
                    item["Title"] = values[0];
                    item["Season_x0020_Number"] = values[1];
                    item["Episode_x0020_Number"] = values[2];
                    item.Update();
                    // Characters that PublishingPageCollection.Add rejects are stripped, so "Law &
                    // Order: SVU,1,2" gives Pages/Law  Order SVU-s1e2.aspx, with two spaces.
                    name = "Pages/" + System.Text.RegularExpressions.Regex.Replace(values[0] + "-s" + values[1] + "e" + values[2], "[~\"#%&*:<>?/\\\\{|}]", "") + ".aspx";
                    SPFile page = web.GetFile(name);
                    Console.WriteLine(page.Exists ? $"  {name}: {page.Level}, title {page.Item["Title"]}, layout {page.Item["PublishingPageLayout"]}" : $"  {name}: no page");
                }
                // GetFile makes an empty file for a page that does not exist, so this loop then
                // prints nothing.
                var parts = web.GetFile(name).GetLimitedWebPartManager(PersonalizationScope.Shared).WebParts;
                foreach (WebPart part in parts)
                    Console.WriteLine($"  web part \"{part.Title}\" on {name}");
                if (name == "default.aspx")
                    Console.WriteLine($"  {parts.Count} web parts, {list.EventReceivers.Count} event receivers; navigation: UseShared {web.Navigation.UseShared}, InheritGlobal {pweb.InheritGlobalNavigation}, "
                        + $"IncludePages {pweb.IncludePagesInNavigation}, IncludeSubSites {pweb.IncludeSubSitesInNavigation}, ShowSiblings {pweb.NavigationShowSiblings}, InheritCurrent {pweb.InheritCurrentNavigation}");
            }
        }
    }
}
