/*
 * Binding converter that turns a group keyed by a constellation name into that sign's picture.
 * Convert reads the group's Key, maps it through getConstellationImage to a relative path under
 * Images/, and returns a BitmapImage pointing at it. Conversion is one-way: ConvertBack throws.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Data;

namespace Birthday
{
    public class ConstellationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a GroupingLayer<string, Data>; any other value makes data
            // null and the Key access below throws.
            GroupingLayer<string, Data> data = value as GroupingLayer<string, Data>;

            BitmapImage image = new BitmapImage();

            // For example the key "獅子座" becomes the relative URI "Images/Leo.png".
            image.UriSource = new Uri(getConstellationImage(data.Key), UriKind.Relative);
            
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string getConstellationImage(string constellation)
        {
            string imageurl = "";

            // These are the same twelve strings Constellation.getConstellation returns, so a key
            // taken from it matches one branch exactly.
            if (constellation == "水瓶座")
                imageurl = "Images/Aquarius.png";
            else if (constellation == "雙魚座")
                imageurl = "Images/Pisces.png";
            else if (constellation == "牡羊座")
                imageurl = "Images/Aries.png";
            else if (constellation == "金牛座")
                imageurl = "Images/Taurus.png";
            else if (constellation == "雙子座")
                imageurl = "Images/Gemini.png";
            else if (constellation == "巨蟹座")
                imageurl = "Images/Cancer.png";
            else if (constellation == "獅子座")
                imageurl = "Images/Leo.png";
            else if (constellation == "處女座")
                imageurl = "Images/Virgo.png";
            else if (constellation == "天秤座")
                imageurl = "Images/Libra.png";
            else if (constellation == "天蠍座")
                imageurl = "Images/Scorpio.png";
            else if (constellation == "射手座")
                imageurl = "Images/Sagittarius.png";
            else if (constellation == "魔羯座")
                imageurl = "Images/Capricorn.png";
                
                
            // A key outside the twelve names leaves the path as an empty string.
            return imageurl;
        }
    }
}
