/*
 * Creates a publishing page for each newly added schedule item, named from its Title, season and
 * episode, unless a page of that name already exists under Pages. The page is created on the
 * "Blank Web Part Page" layout, titled and checked in. It is then checked out again so a Content
 * Query web part can be placed in its "Right" zone, listing items from lists of the "Schedule"
 * template whose Title contains the show name. The page is then checked in and published.
 */
using System;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Text.RegularExpressions;

namespace welvizo.tvshowschedulesite
{
    /// <summary>
    /// List Item Events
    /// </summary>
    public class ScheduleListEventReceiver : SPItemEventReceiver
    {
        /// <summary>
        /// An item was added.
        /// </summary>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            SPListItem thisitem = properties.ListItem;
            string show = ((thisitem)["Title"]).ToString();
            string theseason = ((thisitem)["Season_x0020_Number"]).ToString();
            string theepisode = ((thisitem)["Episode_x0020_Number"]).ToString();
            // Example: Title "Show", season 2, episode 5 gives "Show-s2e5".
            string pagename = show + "-s" + theseason + "e" + theepisode;
            // Removes ~ " # % & * : < > ? / \ { | } so the name can serve as a file name, e.g.
            // "Who?: A-s1e3" becomes "Who A-s1e3".
            pagename = Regex.Replace(pagename, "[~\"#%&*:<>?/\\\\{|}]", "");
            using (SPWeb thisweb = properties.OpenWeb())
            {
                // Checks the cleaned name, so a second item for the same show, season and episode
                // adds no page.
                if (thisweb.GetFile("Pages/" + pagename + ".aspx").Exists)
                    return;

                //Get PublishingWeb
                PublishingWeb pw = PublishingWeb.GetPublishingWeb(thisweb);
                //Get list template
                SPListTemplate scheduleTemplate = thisweb.Site.RootWeb.ListTemplates["Schedule"];

                //Get publishing pages
                PublishingPageCollection ppc = pw.GetPublishingPages();

                PageLayout[] pll = pw.GetAvailablePageLayouts();
                PageLayout ppl = null;

                //Check layout
                foreach (PageLayout templayout in pll)
                {
                    // Keeps the last layout with this title; if none matches, ppl stays null when
                    // passed to Add.
                    if (templayout.Title == "Blank Web Part Page")
                        ppl = templayout;
                }

                //Add page
                PublishingPage page = ppc.Add(pagename + ".aspx", ppl);

                //Write title to list item
                page.ListItem["Title"] = pagename;
                page.ListItem.Update();

                //Push out page
                page.CheckIn("Page created");

                // Fetched again by URL after check-in so the checkout and web part changes act on
                // the stored page file.
                SPFile schedulepage = thisweb.GetFile("Pages/" + pagename + ".aspx");
                if (schedulepage.Exists)
                {
                    // Checked out so the web part can be added; CheckIn and Publish below release
                    // it.
                    schedulepage.CheckOut();

                    SPLimitedWebPartManager wpm = schedulepage.GetLimitedWebPartManager(PersonalizationScope.Shared);
                    using (wpm)
                    {
                        //Create an instance of the ContentByQueryWebPart class
                        ContentByQueryWebPart scheduleCQWP = new ContentByQueryWebPart();

                        //Set the CQWP properties programmatically
                        scheduleCQWP.Title = "Related Schedules";
                        scheduleCQWP.WebUrl = thisweb.Url;

                        //Setting it to an empty string includes all child sites
                        scheduleCQWP.BaseType = string.Empty;
                        // Template type as an invariant-culture number string, e.g. type 10001
                        // becomes "10001".
                        scheduleCQWP.ServerTemplate = Convert.ToString((int)(scheduleTemplate.Type), CultureInfo.InvariantCulture);
                        scheduleCQWP.CommonViewFields = "Air_x0020_Date,AirDate;Episode_x0020_Number,Episode;Season_x0020_Number,Season";

                        scheduleCQWP.ItemStyle = "Schedule";
                        // Format "B" writes the field id as a GUID in braces.
                        scheduleCQWP.FilterField1 = thisweb.Lists["Schedule"].Fields["Title"].Id.ToString("B");
                        scheduleCQWP.Filter1ChainingOperator = ContentByQueryWebPart.FilterChainingOperator.Or;
                        // Contains rather than equality, so show "Lost" also matches items titled
                        // "Lost Girl".
                        scheduleCQWP.FilterOperator1 = ContentByQueryWebPart.FilterFieldQueryOperator.Contains;
                        scheduleCQWP.Filter2ChainingOperator = ContentByQueryWebPart.FilterChainingOperator.And;
                        scheduleCQWP.FilterValue1 = show;
                        scheduleCQWP.FilterType1 = "Text";
                        scheduleCQWP.ShowUntargetedItems = false;

                        //Add the CQWP to the page
                        wpm.AddWebPart(scheduleCQWP, "Right", 0);
                    }
                    // Runs after the web part manager is disposed; the page is checked in with the
                    // web part, then published.
                    schedulepage.CheckIn("Added Page");
                    schedulepage.Publish("Published");
                }
            }
        }
    }
}
