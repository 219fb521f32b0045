// Stand-in for SharePoint's server object model: publishing webs and pages, and the content query web part.
using System.Web.UI.WebControls.WebParts;

namespace Microsoft.SharePoint.Publishing
{
    public class PublishingWeb
    {
        private SPWeb web;
        private PageLayout[] availablePageLayouts = new PageLayout[0];

        public bool InheritGlobalNavigation { get; set; }
        public bool IncludePagesInNavigation { get; set; }
        public bool IncludeSubSitesInNavigation { get; set; }
        public bool NavigationShowSiblings { get; set; }
        public bool InheritCurrentNavigation { get; set; }

        public static PublishingWeb GetPublishingWeb(SPWeb web) => web.PublishingWeb ?? (web.PublishingWeb = new PublishingWeb { web = web });

        public PageLayout[] GetAvailablePageLayouts() => availablePageLayouts;

        public void SetAvailablePageLayouts(PageLayout[] pageLayouts, bool resetAllSubsitesToInherit)
        {
            // The second argument is ignored here; in SharePoint, true also resets every subsite
            // to inherit the layouts.
            availablePageLayouts = pageLayouts;
        }

        public PublishingPageCollection GetPublishingPages() => new PublishingPageCollection { web = web };

        /// <summary>
        /// An empty body here, whereas SharePoint's Update saves the changed settings; in this stub
        /// they take effect as soon as they are set.
        /// </summary>
        public void Update() { }

        public void Close() { }
    }

    public class PageLayout
    {
        public string Title { get; set; }
    }

    public class PublishingPageCollection
    {
        internal SPWeb web;

        // Makes the checked out page Pages/name, its list item recording the layout's title.
        public PublishingPage Add(string name, PageLayout layout)
        {
            if (name.IndexOfAny("~\"#%&*:<>?/\\{|}".ToCharArray()) >= 0)
                throw new System.ArgumentException(name);
            SPFile file = web.GetFile("Pages/" + name);
            file.Exists = true;
            file.CheckOut();
            file.Item = new SPListItem { File = file };
            file.Item["PublishingPageLayout"] = layout.Title;
            return new PublishingPage { ListItem = file.Item };
        }
    }

    public class ScheduledItem
    {
        public SPListItem ListItem { get; internal set; }
    }

    public class PublishingPage : ScheduledItem
    {
        public void CheckIn(string comment) => ListItem.File.CheckIn(comment);
    }
}

namespace Microsoft.SharePoint.Publishing.WebControls
{
    public class ContentByQueryWebPart : WebPart
    {
        public enum FilterChainingOperator { And, Or }

        public enum FilterFieldQueryOperator { Contains }

        public string WebUrl { get; set; }
        public string BaseType { get; set; }
        public string ServerTemplate { get; set; }
        public string CommonViewFields { get; set; }
        public string ItemStyle { get; set; }
        public string FilterField1 { get; set; }
        public FilterChainingOperator Filter1ChainingOperator { get; set; }
        public FilterFieldQueryOperator FilterOperator1 { get; set; }
        public FilterChainingOperator Filter2ChainingOperator { get; set; }
        public string FilterValue1 { get; set; }
        public string FilterType1 { get; set; }
        public bool ShowUntargetedItems { get; set; }
    }
}
