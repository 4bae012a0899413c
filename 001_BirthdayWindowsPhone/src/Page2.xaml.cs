/*
 * Shows one saved friend passed in through the navigation query string, lets the user replace the
 * photo, and offers an SMS with a preset greeting. A replaced photo is kept in bmpSource and
 * written over the friend's ShellContent image file only when the Back key is pressed.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Birthday
{
    public partial class Page2 : PhoneApplicationPage
    {
        private ContactPictureConverter contact = new ContactPictureConverter();
        private PhotoChooserTask pc;
        private BitmapImage bmpSource= new BitmapImage();
        /// <summary>
        /// Limits OnNavigatedTo to applying the query string on the first visit. Returning from the
        /// photo chooser navigates to the page again and would otherwise reload the stored image
        /// over the picked one.
        /// </summary>
        private bool first = true;
        private string imageurl =string.Empty;
        private bool change = false;

        public Page2()
        {
            InitializeComponent();
            pc = new PhotoChooserTask();
            pc.Completed += pc_Completed;
        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            if (change)
            {
                using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // imageurl is the file name from the query's image value, so the new JPEG
                    // replaces the file the list entry already points to.
                    using (var iStream = iso.CreateFile("Shared/ShellContent/" + imageurl))
                    {
                        WriteableBitmap wbmp = new WriteableBitmap(bmpSource);
                        wbmp.SaveJpeg(iStream, wbmp.PixelWidth, wbmp.PixelHeight, 0, 85);
                    }
                }
            }
            base.OnBackKeyPress(e);
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (first)
            {
                string a = string.Empty;
                string b = string.Empty;
                IDictionary<string, string> dictParams = NavigationContext.QueryString;
                // TryGetValue sets the variable to null for a missing key, and the birthday value
                // must be text that DateTime.Parse accepts.
                dictParams.TryGetValue("name", out a);
                dictParams.TryGetValue("birthday", out b);
                dictParams.TryGetValue("image", out imageurl);
                name.Text = a;
                birthday.Value = DateTime.Parse(b);
                image.Source = contact.getImage(imageurl);
                first = false;
            }
            base.OnNavigatedTo(e);
        }

        private void image_Tap(object sender, GestureEventArgs e)
        {
            pc.Show();
        }

        private void pc_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                bmpSource.SetSource(e.ChosenPhoto);
                image.Source = bmpSource;
                change = true;
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {

            // Only the body is filled in; the recipient is left for the user to choose in the SMS
            // composer.
            SmsComposeTask task = new SmsComposeTask();
            task.Body = "生日快樂";
            task.Show();
        }

    }
}
