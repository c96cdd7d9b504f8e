/*
 * Hosts the mail search control in the console's content panel and shows the number of results as
 * a status message. The constructor must run after InitializeComponent: the designer sets IsMMC to
 * false, and these lines then set it to true, set the storage helper's remote-client flag to
 * false, and pass in the shared service host.
 */
using System;
using System.ComponentModel;
using Cysaren.ExchangeServerToolbox.MailSafe.GUI;
using Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;


namespace Cysaren.ExchangeServerToolbox.Controls
{
    public sealed partial class BackupSearch : ESTUserControlBase
    {
        #region Constructors
        public BackupSearch()
        {
            InitializeComponent();

            StorageHelper.IsRemoteClient = false;
            userControlSearch1.IsMMC = true;
            userControlSearch1.ServiceHost = ESTCommonUtils.HostInstance;

            userControlSearch1.SearchResultList.ListChanged += new ListChangedEventHandler(OnSearchResultListChanged);
        }
        #endregion //Constructors




        #region Event Handlers
        private void OnSearchResultListChanged(object sender, ListChangedEventArgs e)
        {
            // Runs on every change to the result list, so the status always shows the current
            // total. The count is appended straight onto the Count resource text, with no
            // separator added here.
            PostStatusMessage(MMC3.Properties.Resources.SearchResults, MMC3.Properties.Resources.Count + userControlSearch1.SearchResultList.Count);
        }
        #endregion //Event Handlers
    }
}
