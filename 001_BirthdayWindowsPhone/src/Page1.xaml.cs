/*
 * Lets the user enter a friend's name, birth date and photo, and appends them to the friend list
 * kept as MyFriend.xml in isolated storage. Picking a photo through PhotoChooserTask fills
 * bmpSource and sets change. The save button is enabled only once a photo has been picked and the
 * name is non-empty, which pc_Completed and name_TextChanged both check. Saving goes through save
 * and getAllDate. These read the existing entries with getData, rewrite the whole XML with the new
 * entry added, and store the photo as a JPEG under Shared/ShellContent, using the same file name
 * recorded in the entry's image element.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace Birthday
{
    public partial class Page1 : PhoneApplicationPage
    {
        /// <summary>
        /// Used only to work out the constellation text stored with each entry from its month and
        /// day.
        /// </summary>
        private Constellation constellation = new Constellation();
        private PhotoChooserTask pc;
        private string imageurl = string.Empty;
        private BitmapImage bmpSource = new BitmapImage();
        /// <summary>
        /// Set when a photo is picked and cleared after each save; together with a non-empty name
        /// it gates the save button.
        /// </summary>
        private bool change = false;
        public Page1()
        {
            InitializeComponent();  
            pc = new PhotoChooserTask();
            pc.Completed += pc_Completed;

        }
        public static  BitmapImage changeImage(string uri)
        {
            BitmapImage bi = new BitmapImage();
            bi.UriSource = new Uri(uri, UriKind.Relative);
            return bi;
        }

        private void image_Tap(object sender, GestureEventArgs e)
        {
            pc.Show();
        }

        private void pc_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                // bmpSource is the bitmap that getAllDate later encodes, so it must hold the
                // chosen photo before saving.
                bmpSource.SetSource(e.ChosenPhoto);
                image.Source = bmpSource;
                change = true;
                // If no name is typed yet, name_TextChanged enables the button once text arrives.
                if (name.Text != "")
                {
                    saveicon.IsEnabled = true;
                }
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // The date is packed as yyyyMMdd; for example 15 March 1990 gives "1990" + "03" + "15"
            // = "19900315". getAllDate relies on this layout, taking the month at offset 4 and the
            // day at offset 6. Value.Value expects the picker to hold a date.
            save(name.Text, birthday.Value.Value.Year.ToString("00") + birthday.Value.Value.Month.ToString("00") + birthday.Value.Value.Day.ToString("00"));
            image.Source = changeImage(imageurl);
            // Resetting name and change returns the form to its starting state, so another save
            // needs both a name and a new photo.
            name.Text = "";
            birthday.Value = DateTime.Now;
            change = false;         
        }

        private void save(string name,string birthday)
        {
            getAllDate(name, birthday);
        }
       
       // 將Xml存到isostore      
        private void getAllDate(string name,string birthday)
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // OpenOrCreate makes sure the file exists, so the test below effectively checks
                // whether it has content; an empty file is handled like a missing list.
                IsolatedStorageFileStream stream = iso.OpenFile("MyFriend.xml", FileMode.OpenOrCreate, FileAccess.Read);
                StreamReader reader = new StreamReader(stream);
                
                if (iso.FileExists("MyFriend.xml") && reader.ReadToEnd()!="")
                {
                    // The read stream is closed before getData opens the same file and before the
                    // file is deleted and rewritten.
                    stream.Dispose();
                    List<Data> list = getData();        
                    // list.Count is read before Add, so the new entry's number equals the new list
                    // length. With two saved entries and birthday "19900315", image becomes
                    // "199003153.png", the constellation uses month 3 and day 15, and month is
                    // "03".
                    list.Add(new Data{name = name,birthday = birthday,image = birthday+(list.Count+1)+".png",constellation = constellation.getConstellation(int.Parse(birthday.Substring(4,2)), int.Parse(birthday.Substring(6, 2))),month =birthday.Substring(4,2)});
                    // The file is rebuilt from the full list rather than appended to, so every
                    // earlier entry is written back in its original order.
                    iso.DeleteFile("MyFriend.xml");
                    using (IsolatedStorageFileStream iStream = iso.OpenFile("MyFriend.xml",FileMode.OpenOrCreate,FileAccess.Write ))
                    {
                        XDocument xd = new XDocument(new XDeclaration("1.0", "utf-8", "no"), new XElement("MyFriend"));
                        foreach (Data da in list)
                        {
                            //將節點加到指定的元素下面
                            xd.Element("MyFriend").Add(new XElement("Item",
                                                    new XElement("name", da.name),
                                                    new XElement("birthday", da.birthday),                                                  
                                                    new XElement("image", da.image),
                                                    new XElement("constellation", da.constellation),
                                                    new XElement("month", da.month))
                                                    );
                        }
                        xd.Save(iStream);
                    }
                   
                    // After Add, list.Count equals the number used in the image name, so this path
                    // matches the entry's image element.
                    using (var iStream = IsolatedStorageFile.GetUserStoreForApplication().CreateFile("Shared/ShellContent/"+birthday+list.Count+".png"))
                    {
                        WriteableBitmap wbmp = new WriteableBitmap(bmpSource);
                        wbmp.SaveJpeg(iStream, wbmp.PixelWidth, wbmp.PixelHeight, 0, 85);
                    }
                    
                }
                else
                {
                    stream.Dispose();
                    // First entry: the document holds a single Item, and its image name ends in 1.
                    using (IsolatedStorageFileStream iStream = iso.OpenFile("MyFriend.xml", FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        XElement Xfriends = new XElement("MyFriend", new XElement("Item",
                                                    new XElement("name", name),
                                                    new XElement("birthday", birthday),
                                                    new XElement("image", birthday+"1.png"),
                                                    new XElement("constellation", constellation.getConstellation(int.Parse(birthday.Substring(4, 2)), int.Parse(birthday.Substring(6, 2)))),
                                                     new XElement("month", birthday.Substring(4, 2))));

                        XDocument xd = new XDocument(new XDeclaration("1.0", "utf-8", "no"), Xfriends);
                        xd.Save(iStream);
                    }
                    using (var iStream = IsolatedStorageFile.GetUserStoreForApplication().CreateFile("Shared/ShellContent/" +birthday+"1.png"))
                    {
                        WriteableBitmap wbmp = new WriteableBitmap(bmpSource);
                        wbmp.SaveJpeg(iStream, wbmp.PixelWidth, wbmp.PixelHeight, 0, 85);
                    }
                }


            }
        }
        
        /// <summary>
        /// Returns an empty list when MyFriend.xml is absent. Each Item must have all five child
        /// elements, because Element returns null for a missing one and reading Value would then
        /// throw.
        /// </summary>
        public List<Data> getData()
        {
            List<Data> list = new List<Data>();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists("MyFriend.xml"))
                {
                    using (IsolatedStorageFileStream s = store.OpenFile("MyFriend.xml",FileMode.Open,FileAccess.Read))
                    {                      
                        // 用XElement.Load來讀取isostore上的xml檔
                        XElement element=XElement.Load(s);
                        IEnumerable<XElement> Items = element.Elements("Item");
                        // 依序指定給list
                        foreach (XElement ele in Items)
                        {
                            // 透過Element取得相對應tage的值並塞進 list
                            list.Add(new Data
                            {
                                name = ele.Element("name").Value,    // 取得 name tag 的內容
                                birthday = ele.Element("birthday").Value,
                                image =ele.Element("image").Value,// 取得 image tag 的內容
                                constellation = ele.Element("constellation").Value,
                                month = ele.Element("month").Value
                            });
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The application bar, and with it the save button, is hidden while name has focus;
        /// name_LostFocus shows it again.
        /// </summary>
        private void name_GotFocus(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = false;
        }

        private void name_LostFocus(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = true;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (name.Text != "" && change)
            { saveicon.IsEnabled = true; }
            else
            { saveicon.IsEnabled = false; }
        }

        
    }
}
