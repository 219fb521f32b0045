// Stand-in for SharePoint's server object model: plain in-memory state, only the members that the receivers and their hosts call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.WebPartPages;

namespace Microsoft.SharePoint
{
    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureInstalled(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureUninstalling(SPFeatureReceiverProperties properties) { }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; set; }
    }

    public class SPFeature
    {
        public object Parent { get; set; }
    }

    public abstract class SPItemEventReceiver
    {
        public virtual void ItemAdded(SPItemEventProperties properties) { }
    }

    public class SPItemEventProperties
    {
        public SPListItem ListItem { get; internal set; }

        public SPWeb OpenWeb() => ListItem.ParentList.ParentWeb;
    }

    public class SPSite : IDisposable
    {
        public SPSite(string url)
        {
            // Any URL is accepted and nothing is looked up; SharePoint's constructor throws when
            // no site exists at the URL.
            RootWeb = new SPWeb { Site = this, Url = url.TrimEnd('/') };
        }

        public SPWeb RootWeb { get; }

        /// <summary>
        /// An empty body, whereas SharePoint's Dispose frees the site's unmanaged resources.
        /// </summary>
        public void Dispose() { }
    }

    public class SPWeb : IDisposable
    {
        private readonly Dictionary<string, SPFile> files = new Dictionary<string, SPFile>();
        internal PublishingWeb PublishingWeb;

        public string Url { get; internal set; }
        public SPSite Site { get; internal set; }
        public Dictionary<string, SPList> Lists { get; } = new Dictionary<string, SPList>();
        public SPListTemplateCollection ListTemplates { get; } = new SPListTemplateCollection();
        public SPNavigation Navigation { get; } = new SPNavigation();

        public SPFile GetFile(string url)
        {
            if (url.StartsWith(Url + "/"))
                url = url.Substring(Url.Length + 1);
            // Each URL keeps one SPFile here, so state set through one call shows in later ones;
            // SharePoint returns a new SPFile object on each call.
            if (!files.ContainsKey(url))
                files[url] = new SPFile();
            return files[url];
        }

        public void Dispose() { }
    }

    public class SPNavigation
    {
        public bool UseShared { get; set; }
    }

    public class SPListTemplateCollection : Dictionary<string, SPListTemplate> { }

    public class SPListTemplate
    {
        public SPListTemplateType Type { get; set; }
    }

    public enum SPListTemplateType { }

    public class SPList
    {
        public SPList(SPWeb parentWeb)
        {
            ParentWeb = parentWeb;
        }

        public SPWeb ParentWeb { get; }
        public Dictionary<string, SPField> Fields { get; } = new Dictionary<string, SPField>();
        public SPEventReceiverDefinitionCollection EventReceivers { get; } = new SPEventReceiverDefinitionCollection();

        public SPListItem AddItem() => new SPListItem { ParentList = this };
    }

    public class SPField
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public class SPListItem
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private bool added;

        public SPList ParentList { get; internal set; }
        public SPFile File { get; internal set; }

        public object this[string fieldName]
        {
            get { return values[fieldName]; }
            set { values[fieldName] = value; }
        }

        // The first update of a new list item runs the list's ItemAdded receivers.
        public void Update()
        {
            if (ParentList == null || added)
                return;
            added = true;
            // Receivers run here inside the first Update, before it returns; SharePoint runs
            // ItemAdded receivers after the add, asynchronously by default.
            foreach (SPEventReceiverDefinition receiver in ParentList.EventReceivers.ToArray())
            {
                if (receiver.Type != SPEventReceiverType.ItemAdded)
                    continue;
                // The registered assembly is found by its simple name, whatever key it names.
                Assembly assembly = Assembly.Load(new AssemblyName(receiver.Assembly).Name);
                ((SPItemEventReceiver)assembly.CreateInstance(receiver.Class)).ItemAdded(new SPItemEventProperties { ListItem = this });
            }
        }
    }

    public enum SPEventReceiverType { ItemAdded }

    public class SPEventReceiverDefinitionCollection : List<SPEventReceiverDefinition>
    {
        public void Add(SPEventReceiverType receiverType, string assembly, string className)
        {
            Add(new SPEventReceiverDefinition { Type = receiverType, Assembly = assembly, Class = className, collection = this });
        }
    }

    public class SPEventReceiverDefinition
    {
        internal SPEventReceiverDefinitionCollection collection;

        public SPEventReceiverType Type { get; internal set; }
        public string Assembly { get; internal set; }
        public string Class { get; internal set; }

        public void Delete() => collection.Remove(this);
    }

    public enum SPFileLevel { Checkout, Draft, Published }

    public class SPFile
    {
        internal readonly List<WebPart> WebParts = new List<WebPart>();
        internal readonly Dictionary<WebPart, string> Zones = new Dictionary<WebPart, string>();

        public bool Exists { get; internal set; }
        public SPFileLevel Level { get; private set; }
        public SPListItem Item { get; internal set; }

        public void CheckOut() => Level = SPFileLevel.Checkout;
        public void CheckIn(string comment) => Level = SPFileLevel.Draft;
        public void Publish(string comment) => Level = SPFileLevel.Published;

        public SPLimitedWebPartManager GetLimitedWebPartManager(PersonalizationScope scope) => new SPLimitedWebPartManager { file = this };
    }
}

namespace Microsoft.SharePoint.Security
{
    internal class Placeholder { }
}

namespace Microsoft.SharePoint.Utilities
{
    internal class Placeholder { }
}

namespace Microsoft.SharePoint.Workflow
{
    internal class Placeholder { }
}
