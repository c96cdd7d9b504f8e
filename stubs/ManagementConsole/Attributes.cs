// Stand-in for MMC 3.0: the attributes that describe a snap-in class.
using System;

namespace Microsoft.ManagementConsole
{
    /// <summary>The snap-in's GUID (its registry key and the .msc file name it) and its names.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string guid)
        {
            Guid = guid;
        }

        public string Guid { get; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInHelpTopicAttribute : Attribute
    {
        public SnapInHelpTopicAttribute(string helpTopic)
        {
            HelpTopic = helpTopic;
        }

        public string HelpTopic { get; }
        public bool ApplicationBaseRelative { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInLinkedHelpTopicAttribute : Attribute
    {
        public SnapInLinkedHelpTopicAttribute(string helpTopic)
        {
            HelpTopic = helpTopic;
        }

        public string HelpTopic { get; }
        public bool ApplicationBaseRelative { get; set; }
    }

    /// <summary>The native resource file and ids of the snap-in's About information.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInAboutAttribute : Attribute
    {
        public SnapInAboutAttribute(string resourceModule)
        {
            ResourceModule = resourceModule;
        }

        public string ResourceModule { get; }
        public int IconId { get; set; }
        public int LargeFolderBitmapId { get; set; }
        public int SmallFolderBitmapId { get; set; }
        public int SmallFolderSelectedBitmapId { get; set; }
        public int VersionId { get; set; }
        public bool ApplicationBaseRelative { get; set; }
    }
}
