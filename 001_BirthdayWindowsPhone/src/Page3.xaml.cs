/*
 * A settings page with one toggle that switches the birthday live tile and its background agent on
 * or off, storing the choice as the text true or false in tile.txt. Turning it on saves true,
 * registers the periodic task BirthdayTaskAgent again, and pins a tile whose text is built from
 * App.people, App.name, App.birthday and App.day. Turning it off saves false and removes the tile.
 * The constructor reads tile.txt to restore the toggle.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace Birthday
{
    public partial class Page3 : PhoneApplicationPage
    {
        /// <summary>
        /// One store instance is kept for the page's lifetime and shared by tile and both toggle
        /// handlers.
        /// </summary>
        private IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();

        public Page3()
        {
            InitializeComponent();
            tile();
        }
        private void tile()
        {
            IsolatedStorageFileStream iFile = iso.OpenFile("tile.txt",FileMode.OpenOrCreate);
            StreamReader reader = new StreamReader(iFile);
            string a = reader.ReadToEnd();
            // Anything other than exactly "false" or "true", including a newly created empty file,
            // falls to the last branch, which writes "false".
            if (a == "false")
            {
                toggleSwitch1.Content = "關";
                toggleSwitch1.IsChecked = false;
            }
            else if (a == "true")
            {
                toggleSwitch1.Content = "開";
                // The reader, and with it the file, is closed before IsChecked is set. Setting it
                // can raise toggleSwitch1_Checked, which deletes and recreates tile.txt.
                reader.Close();
                toggleSwitch1.IsChecked = true;
            }
            else
            {
                StreamWriter sWriter = new StreamWriter(iFile);
                sWriter.Write("false");
                sWriter.Close();
                toggleSwitch1.Content = "關";
                toggleSwitch1.IsChecked = false;
            }
            reader.Close();
            iFile.Close();
        }

        private void toggleSwitch1_Checked(object sender, RoutedEventArgs e)
        {
            // Deleting first and then opening with Create leaves the file holding only the new
            // value.
            iso.DeleteFile("tile.txt");
            IsolatedStorageFileStream iFile = iso.OpenFile("tile.txt", FileMode.Create);
            StreamWriter sWriter = new StreamWriter(iFile);
            sWriter.Write("true");
            sWriter.Close();
            iFile.Close();
            toggleSwitch1.Content = "開";
            open();
        }

        private void toggleSwitch1_Unchecked(object sender, RoutedEventArgs e)
        {
            iso.DeleteFile("tile.txt");
            IsolatedStorageFileStream iFile = iso.OpenFile("tile.txt", FileMode.Create);
            StreamWriter sWriter = new StreamWriter(iFile);
            sWriter.Write("false");
            sWriter.Close();
            iFile.Close();
            toggleSwitch1.Content = "關";
            close();
        }

        private void open()
        {
            // An existing task is removed and added again so that its expiration restarts at 14
            // days from now; a new task gets its description first.
            PeriodicTask periodicTask = ScheduledActionService.Find("BirthdayTaskAgent") as PeriodicTask;

            if (periodicTask == null)
            {
                periodicTask = new PeriodicTask("BirthdayTaskAgent");
                periodicTask.Description = "顯示最近的朋友生日";

            }
            else
            {
                ScheduledActionService.Remove(periodicTask.Name);
            }
            periodicTask.ExpirationTime = DateTime.Now.AddDays(14);

            try
            {
                ScheduledActionService.Add(periodicTask);
                // Asks the scheduler to run the agent about 60 seconds from now instead of waiting
                // for its normal schedule.
                ScheduledActionService.LaunchForTest(periodicTask.Name, TimeSpan.FromSeconds(60));
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("排程執行已達上限數或使用者停止相關功能。");
            }
            catch (SchedulerServiceException ee)
            {
                MessageBox.Show(ee.Message);
            }


            string Content = "";
            string Title = "";
            // When App.people is 1, the tile names the friend; when it is above 1, it shows only
            // the number. In both cases Substring(5) drops the first five characters of
            // App.birthday.
            if (App.people == 1)
            {
                Content = App.name + " " + App.birthday.Substring(5) + " 生日";
            }
            else if (App.people > 1)
            {
                Content = App.birthday.Substring(5) + " 有" + App.people + "個人生日";
            }
            // These three App.day values become the title as they are; any other value is prefixed
            // with 距今.
            if (App.day == "今天" || App.day == "明天" || App.day == "後天")
            {
                Title = App.day;
            }
            else
            {
                Title = "距今" + App.day;
            }
           
            if (App.people != 0)
            {
                // The tile is recognised by tileId=birthday in its navigation URI. If one is
                // already pinned it is left as it is, and nothing here updates it.
                var liveTileToUpdate = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("tileId=birthday"));
                if (liveTileToUpdate == null)
                {
                    var liveTile = new StandardTileData
                    {
                        Count = 0,
                        BackTitle = Title,
                        Title = Title,
                        BackContent = Content,
                        BackgroundImage = new Uri("Background.png", UriKind.Relative),
                        BackBackgroundImage = new Uri("Images/Background.png", UriKind.Relative)
                    };
                    ShellTile.Create(new Uri("/MainPage.xaml?tileId=birthday", UriKind.Relative), liveTile);
                }
          
            }
            else
            {
                // When App.people is 0, the tile gets only a fixed back text and no title.
                var liveTileToUpdate = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("tileId=birthday"));
                if (liveTileToUpdate == null)
                {
                    var liveTile = new StandardTileData
                    {
                        Count = 0,                    
                        BackContent = "距今一個月內無人生日",                      
                        BackgroundImage = new Uri("Background.png", UriKind.Relative),
                        BackBackgroundImage = new Uri("Images/Background.png", UriKind.Relative)
                    };
                    ShellTile.Create(new Uri("/MainPage.xaml?tileId=birthday", UriKind.Relative), liveTile);
                }                
            }
        }

        private void close()
        {
            // Nothing happens when no tile with tileId=birthday is pinned, and the periodic task
            // added by open is not touched here.
            ShellTile liveTileToUpdate = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("tileId=birthday"));
            if (liveTileToUpdate != null)
            {
                liveTileToUpdate.Delete();
            }
        }

    }
}
