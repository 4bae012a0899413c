/*
 * Holds one contact's fields as settable strings, including the image file name
 * ContactPictureConverter reads and a constellation name.
 */
namespace Birthday
{
    public class Data
    {
        public string name { set; get; }
        public string birthday { set; get; }
        public string image { set; get; }
        public string day { set; get; }
        public string constellation { set; get; }

        public string month { set; get; }

        public string age { set; get; }
      
    }
}
