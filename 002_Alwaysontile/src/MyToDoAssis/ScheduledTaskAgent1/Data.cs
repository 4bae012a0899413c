/*
 * Holds one record's details as plain settable string properties, with no validation or
 * conversion.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ScheduledTaskAgent1
{
    public class Data
    {
        public string name { get; set; }
        /// <summary>
        /// Birthday, day, month and age are all text, so comparing or calculating with them
        /// requires parsing first.
        /// </summary>
        public string birthday { get; set; }
        public string image { get; set; }
        public string day { get; set; }
        public string constellation { get; set; }
        public string month { get; set; }
        public string age { get; set; }
    }
}
