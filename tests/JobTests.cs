/*
 * xUnit builds a new JobTests for each test, so each test starts from its own root web with a
 * Schedule list, a Title field, two available layouts and a feature whose parent is that web. The
 * tests call WebFeatureReceiver directly, then read the in-memory state: web parts and zones on
 * default.aspx, the list's event receivers, navigation flags, and the pages made when AddItem adds
 * schedule items.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.WebControls.WebParts;
using Xunit;

namespace welvizo.tvshowschedulesite
{
    public class JobTests
    {
        private readonly SPWeb web = new SPSite("http://localhost/").RootWeb;
        private readonly SPFeatureReceiverProperties feature = new SPFeatureReceiverProperties();

        public JobTests()
        {
            web.ListTemplates["Schedule"] = new SPListTemplate { Type = (SPListTemplateType)10001 };
            web.Lists["Schedule"] = new SPList(web);
            web.Lists["Schedule"].Fields["Title"] = new SPField();
            // Article Page comes first, so the later assertion of Blank Web Part Page cannot pass
            // just by taking the first layout.
            PublishingWeb.GetPublishingWeb(web).SetAvailablePageLayouts(new[] { new PageLayout { Title = "Article Page" }, new PageLayout { Title = "Blank Web Part Page" } }, false);
            feature.Feature = new SPFeature { Parent = web };
        }

        private SPFile AddItem(string show, int season, int episode)
        {
            SPListItem item = web.Lists["Schedule"].AddItem();
            item["Title"] = show;
            item["Season_x0020_Number"] = season;
            item["Episode_x0020_Number"] = episode;
            item.Update();
            // The path is built without stripping any character, so a title holding one, such as
            // "&" or ":", needs its page looked up by hand, as done below.
            return web.GetFile("Pages/" + show + "-s" + season + "e" + episode + ".aspx");
        }

        [Fact]
        public void ActivationAddsScheduleWebPartReceiverAndNavigation()
        {
            new WebFeatureReceiver().FeatureActivated(feature);
            // The second activation checks that repeating it adds no web part or receiver beyond
            // those asserted below.
            new WebFeatureReceiver().FeatureActivated(feature);

            SPLimitedWebPartManager wpm = web.GetFile("default.aspx").GetLimitedWebPartManager(PersonalizationScope.Shared);
            ContentByQueryWebPart part = (ContentByQueryWebPart)wpm.WebParts[0];
            Assert.Equal(2, wpm.WebParts.Count);
            Assert.Equal("Schedule", part.Title);
            Assert.Equal("Right", wpm.GetZoneID(part));
            // SPSite trims the trailing slash, so the expected URL has none.
            Assert.Equal("http://localhost", part.WebUrl);
            Assert.Equal("10001", part.ServerTemplate);
            Assert.Equal("Air_x0020_Date,AirDate;Episode_x0020_Number,Episode;Season_x0020_Number,Season", part.CommonViewFields);
            Assert.Equal("ScheduleStyle", part.ItemStyle);

            Assert.Single(web.Lists["Schedule"].EventReceivers);

            PublishingWeb pweb = PublishingWeb.GetPublishingWeb(web);
            // Every navigation flag read here must be true, except IncludeSubSitesInNavigation,
            // which is checked on its own below.
            Assert.True(web.Navigation.UseShared && pweb.InheritGlobalNavigation && pweb.IncludePagesInNavigation && pweb.NavigationShowSiblings && pweb.InheritCurrentNavigation);
            Assert.False(pweb.IncludeSubSitesInNavigation);
        }

        [Fact]
        public void AddedItemMakesPublishedPageWithRelatedSchedules()
        {
            new WebFeatureReceiver().FeatureActivated(feature);

            SPFile page = AddItem("Lost", 1, 2);
            // Adding the same item again must still leave a single web part on the page, as
            // Assert.Single checks below.
            AddItem("Lost", 1, 2);
            AddItem("Law & Order: SVU", 1, 2);

            // "&" and ":" are stripped from the name, leaving two spaces where " & " stood.
            Assert.True(web.GetFile("Pages/Law  Order SVU-s1e2.aspx").Exists);

            Assert.Equal(SPFileLevel.Published, page.Level);
            Assert.Equal("Lost-s1e2", page.Item["Title"]);
            Assert.Equal("Blank Web Part Page", page.Item["PublishingPageLayout"]);
            SPLimitedWebPartManager wpm = page.GetLimitedWebPartManager(PersonalizationScope.Shared);
            ContentByQueryWebPart part = (ContentByQueryWebPart)Assert.Single(wpm.WebParts);
            Assert.Equal("Related Schedules", part.Title);
            Assert.Equal("Right", wpm.GetZoneID(part));
            Assert.Equal("Schedule", part.ItemStyle);
            // The filter field is named by the Title field's Guid in "B" format, that is, wrapped
            // in braces.
            Assert.Equal(web.Lists["Schedule"].Fields["Title"].Id.ToString("B"), part.FilterField1);
            Assert.Equal("Lost", part.FilterValue1);
            Assert.Equal(ContentByQueryWebPart.FilterFieldQueryOperator.Contains, part.FilterOperator1);
            Assert.Equal(ContentByQueryWebPart.FilterChainingOperator.Or, part.Filter1ChainingOperator);
            Assert.Equal(ContentByQueryWebPart.FilterChainingOperator.And, part.Filter2ChainingOperator);
            Assert.Equal("Text", part.FilterType1);
            Assert.False(part.ShowUntargetedItems);
        }

        [Fact]
        public void DeactivationRemovesWebPartsAndReceivers()
        {
            SPLimitedWebPartManager wpm = web.GetFile("default.aspx").GetLimitedWebPartManager(PersonalizationScope.Shared);
            // A web part placed before activation, in another zone, lets the test show that
            // deactivation keeps parts it did not add.
            wpm.AddWebPart(new ContentByQueryWebPart { Title = "News" }, "Left", 0);
            new WebFeatureReceiver().FeatureActivated(feature);
            new WebFeatureReceiver().FeatureDeactivating(feature);

            Assert.Equal("News", Assert.Single(wpm.WebParts).Title);
            Assert.Empty(web.Lists["Schedule"].EventReceivers);
            // With the receiver removed, adding an item makes no page, and GetFile returns an
            // empty file whose Exists is false.
            Assert.False(AddItem("Lost", 1, 3).Exists);
        }
    }
}
