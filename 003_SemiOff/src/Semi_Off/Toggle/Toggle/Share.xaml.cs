/*
 * Shows a list of four sharing actions and launches the matching phone task when one is tapped.
 * The constructor fills the list in a fixed order from resource strings. The selection handler
 * maps the selected index to a task. It then clears the selection so the same entry can be tapped
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Runtime.Serialization.Json;
using Microsoft.Phone.Tasks;

namespace Toggle
{
    public partial class Page3 : PhoneApplicationPage
    {

        // a class to hold share tasks
        public class shareTasks
        {
            public string Item { get; set; }
            public string ItemDesc { get; set; }
        }

        /// <summary>
        /// The order of entries fixes the index mapping in listBox1_SelectionChanged: 0 social
        /// sharing, 1 store page, 2 email, 3 SMS.
        /// </summary>
        private List<shareTasks> itemlist = new List<shareTasks>();

        // Constructor
        public Page3()
        {
            InitializeComponent();

            itemlist.Add(new shareTasks() { Item = AppResources.SOCIALSHARING, ItemDesc = AppResources.SOCIALSHARINGDESC });
            itemlist.Add(new shareTasks() { Item = AppResources.SHAREAPP, ItemDesc = AppResources.SHAREAPPDESC });
            itemlist.Add(new shareTasks() { Item = AppResources.SENDEMAIL, ItemDesc = AppResources.SENDEMAILDESC });
            itemlist.Add(new shareTasks() { Item = AppResources.SENDSMS, ItemDesc = AppResources.SENDSMSDESC });
            
            listBox1.ItemsSource = itemlist;
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The reset to -1 at the end of this handler raises SelectionChanged again; this
            // return makes that second call do nothing.
            if (listBox1.SelectedIndex == -1)
                return;

            if (listBox1.SelectedIndex == 0) // Social Sharing
            {
                ShareLinkTask shareLinkTask = new ShareLinkTask();
                shareLinkTask.Title = "Cool app - Toggle by FenneTix";
                shareLinkTask.LinkUri = new Uri("http://apps.fennetix.example/toggle", UriKind.Absolute);
                shareLinkTask.Message = AppResources.TOGGLEDESC;
                shareLinkTask.Show();
            }

            if (listBox1.SelectedIndex == 1) // Share App
            {
                // No ContentIdentifier is set, so the task opens the store details of the running
                // app.
                MarketplaceDetailTask mdt = new MarketplaceDetailTask();
                mdt.ContentType = MarketplaceContentType.Applications;
                mdt.Show();
            }

            if (listBox1.SelectedIndex == 2) // Send Email
            {
                EmailComposeTask ect = new EmailComposeTask();
                ect.Subject = "Cool WP7 app - Toggle by FenneTix";
                ect.Body = AppResources.READMORE + " - http://apps.fennetix.example/toggle";
                ect.Show();
            }

            if (listBox1.SelectedIndex == 3) // Send SMS
            {
                SmsComposeTask sct = new SmsComposeTask();
                sct.Body = AppResources.TOGGLETRY + " - http://www.downloads.example/wp7/download-toggle.html";
                sct.Show();
            }

            // Without this reset, tapping the entry that is already selected raises no
            // SelectionChanged, so its task would not launch again.
            listBox1.SelectedIndex = -1; // clear selection so each time user can do one action
        }
    }
}
