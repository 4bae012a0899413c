/*
 * Loads a contact's picture from the application's isolated storage. Convert takes a Data item,
 * opens "Shared/ShellContent/" plus its image file name, reads the file into a byte array and
 * returns a BitmapImage decoded from that array. getImage does the same for a file name passed in
 * directly. Both open with FileMode.Open, so a missing file raises an exception. ConvertBack
 * throws.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Birthday
{
    public class ContactPictureConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A bound value that is not a Data gives null here, and data.image then throws.
            Data data = value as Data;

            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // data.image is a file name relative to Shared/ShellContent/, for example "a.jpg"
                // opens "Shared/ShellContent/a.jpg".
                using (IsolatedStorageFileStream sw = isolatedStorage.OpenFile("Shared/ShellContent/" + data.image, FileMode.Open, FileAccess.Read))
                {
                    if (sw != null)
                    {
                        // The buffer is sized to the whole file so the image is read in one piece.
                        byte[] bytes = new byte[sw.Length];

                        sw.Read(bytes, 0, bytes.Length);

                        sw.Close();

                        BitmapImage img = new BitmapImage();

                        // The image decodes from an in-memory copy, so it does not depend on the
                        // file stream, which is closed when the using blocks end.
                        img.SetSource(new MemoryStream(bytes));

                        return img;
                    }
                    else
                        return null;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same read-and-decode steps as Convert, taking the file name directly instead of from a
        /// Data item.
        /// </summary>
        public BitmapImage getImage(string imageurl)
        {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream sw = isolatedStorage.OpenFile("Shared/ShellContent/" + imageurl, FileMode.Open, FileAccess.Read))
                {
                    if (sw != null)
                    {
                        byte[] bytes = new byte[sw.Length];

                        sw.Read(bytes, 0, bytes.Length);

                        sw.Close();

                        BitmapImage img = new BitmapImage();

                        img.SetSource(new MemoryStream(bytes));

                        return img;
                    }
                    else
                        return null;
                }
            }
        }
    }
}
