/*
 * Maps a month and day of month to one of twelve constellation names, the same strings
 * ConstellationConverter turns into image paths. Each month is split at a single cutoff day: days
 * on or after it give the sign that begins in that month, earlier days give the sign carried over
 * from the month before. The day is compared only against the cutoff and never checked against the
 * month's length.
 */
using System.IO.IsolatedStorage;

namespace Birthday
{
    public class Constellation
    {
       
        /// <summary>
        /// month is expected as 1 to 12; date is not range-checked, so month 2 with date 31 still
        /// gives "雙魚座" and date 0 gives the earlier sign.
        /// </summary>
        public string getConstellation(int month,int date)
        {
            // A month outside 1 to 12 matches no branch and the empty string is returned.
            string constellation = "";
            
            if (month == 1)
            {
                // January 21 onward gives "水瓶座"; January 1 to 20 gives "魔羯座".
                if (date >= 21)
                    constellation = "水瓶座";
                else
                    constellation = "魔羯座";
            }
            else if (month == 2)
            {
                // February's cutoff is 20: February 19 gives "水瓶座", February 20 gives "雙魚座".
                if (date >= 20)
                    constellation = "雙魚座";
                else
                    constellation = "水瓶座";
            }
            else if (month == 3)
            {
                if (date >= 21)
                    constellation = "牡羊座";
                else
                    constellation = "雙魚座";
            }
            else if (month == 4)
            {
                if (date >= 20)
                    constellation = "金牛座";
                else
                    constellation = "牡羊座";
            }
            else if (month == 5)
            {
                if (date >= 21)
                    constellation = "雙子座";
                else
                    constellation = "金牛座";
            }
            else if (month == 6)
            {
                if (date >= 22)
                    constellation = "巨蟹座";
                else
                    constellation = "雙子座";
            }
            else if (month == 7)
            {
                if (date >= 23)
                    constellation = "獅子座";
                else
                    constellation = "巨蟹座";
            }
            else if (month == 8)
            {
                if (date >= 23)
                    constellation = "處女座";
                else
                    constellation = "獅子座";
            }
            else if (month == 9)
            {
                if (date >= 23)
                    constellation = "天秤座";
                else
                    constellation = "處女座";
            }
            else if (month == 10)
            {
                // October has the latest cutoff, 24: October 23 gives "天秤座", October 24 gives
                // "天蠍座".
                if (date >= 24)
                    constellation = "天蠍座";
                else
                    constellation = "天秤座";
            }
            else if (month == 11)
            {
                if (date >= 22)
                    constellation = "射手座";
                else
                    constellation = "天蠍座";
            }
            else if(month==12)
            {
                // December 21 onward gives "魔羯座", the same sign January returns before the 21st,
                // so this sign spans the turn of the year.
                if (date >= 21)
                    constellation = "魔羯座";
                else
                    constellation = "射手座";
            }
           
            
            // Empty only when the month was outside 1 to 12.
            return constellation;
        }

      
    }
}
