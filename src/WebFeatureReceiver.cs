using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebPartPages;
using System.Globalization;
using System.Web.UI.WebControls.WebParts;

namespace welvizo.tvshowschedulesite
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("d96b69bb-6ec1-4492-bb80-be05dbcedf8a")]
    public class WebFeatureReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Adds the Schedule query web part to the web's default page, registers the item-added
        /// receiver on the Schedule list, and sets navigation.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            using (SPSite thissite = new SPSite("http://schedule-host.example/"))
            {
                SPWeb thisweb = properties.Feature.Parent as SPWeb;
                //Get the SPFile class for the page
                SPFile scheduleFile = thisweb.GetFile(thisweb.Url + "/default.aspx");
                
                //Get the web part manager
                SPLimitedWebPartManager wpm = scheduleFile.GetLimitedWebPartManager(PersonalizationScope.Shared);
                
                //Create an instance of the ContentByQueryWebPart class
                ContentByQueryWebPart scheduleCQWP = new ContentByQueryWebPart();
                
                //Set the CQWP properties programmatically
                scheduleCQWP.Title = "Schedule";
                scheduleCQWP.WebUrl = thisweb.Url;
                
                //Get list template
                SPListTemplate scheduleTemplate = thisweb.Site.RootWeb.ListTemplates["Schedule"];

                //Setting it to an empty string includes all child sites
                scheduleCQWP.BaseType = string.Empty;
                scheduleCQWP.ServerTemplate = Convert.ToString((int)(scheduleTemplate.Type), CultureInfo.InvariantCulture);
                scheduleCQWP.CommonViewFields = "Air_x0020_Date,AirDate;Episode_x0020_Number,Episode;Season_x0020_Number,Season";
                scheduleCQWP.ItemStyle = "ScheduleStyle";

                //Add the CQWP to the page
                wpm.AddWebPart(scheduleCQWP, "Right", 0);
                wpm.Dispose();

                // Registration happens only when the list has no receivers at all, so activating
                // again does not add a second one.
                if (!(thisweb.Lists["Schedule"].EventReceivers.Count > 0))
                {
                    thisweb.Lists["Schedule"].EventReceivers.Add(SPEventReceiverType.ItemAdded, "welvizo.tvshowschedulesite, Version=1.0.0.0, Culture=neutral, PublicKeyToken=8eb9a930004f2f1a", "welvizo.tvshowschedulesite.ScheduleListEventReceiver");
                }

                // With UseShared set, the web uses its parent's top link bar.
                thisweb.Navigation.UseShared = true;


                /*
                 * Set Navigation
                 */
                PublishingWeb pweb = PublishingWeb.GetPublishingWeb(thisweb);
                if (pweb != null)
                {
                    // Global and current navigation are inherited; pages appear in navigation,
                    // subsites do not.
                    pweb.InheritGlobalNavigation = true;
                    pweb.IncludePagesInNavigation = true;
                    pweb.IncludeSubSitesInNavigation = false;
                    pweb.NavigationShowSiblings = true;
                    pweb.InheritCurrentNavigation = true;
                    pweb.Update();
                    // Close comes after Update so the settings are saved first.
                    pweb.Close();
                }
            }
        }


        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {

            SPWeb thisweb = properties.Feature.Parent as SPWeb;
            //Get the SPFile class for the page
            SPFile scheduleFile = thisweb.GetFile(thisweb.Url + "/default.aspx");

            //Get the web part manager
            SPLimitedWebPartManager wpm = scheduleFile.GetLimitedWebPartManager(PersonalizationScope.Shared);
            // The loop runs backwards so deleting a part does not shift the indexes still to be
            // visited; every part titled "Schedule" is removed.
            for (int i = wpm.WebParts.Count - 1; i >= 0; i--)
            {
                if (wpm.WebParts[i].Title == "Schedule")
                    wpm.DeleteWebPart(wpm.WebParts[i]);
            }
            wpm.Dispose();
            // The loop runs backwards for the same reason as the web part loop.
            for (int j = thisweb.Lists["Schedule"].EventReceivers.Count - 1; j >= 0; j--)
            {
                // Only receivers whose class is this type's full name, the class registered on
                // activation, are deleted; others stay.
                if (thisweb.Lists["Schedule"].EventReceivers[j].Class == typeof(ScheduleListEventReceiver).FullName)
                    thisweb.Lists["Schedule"].EventReceivers[j].Delete();
            }
        }


        public override void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
        }


        public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
        {
        }

    }
}
