namespace Cysaren.IO
{
    /// <summary>
    /// The kinds of files the company's programs open.
    /// </summary>
    public enum FileFilters
    {
        /// <summary>Saved mails that Exchange Server Toolbox processes again to diagnose it.</summary>
        ExchangeServerToolboxDiagnosticFiles
    }

    /// <summary>
    /// File dialog filters.
    /// </summary>
    public static class FileFilter
    {
        public static string GetFilterString(FileFilters pFilter)
        {
            switch (pFilter)
            {
                case FileFilters.ExchangeServerToolboxDiagnosticFiles:
                    return "Mail files (*.eml)|*.eml|All files (*.*)|*.*";
                default:
                    return "All files (*.*)|*.*";
            }
        }
    }
}
