/*
 * A phone page whose code only builds its layout from XAML.
 */
using Microsoft.Phone.Controls;

namespace Toggle
{
    public partial class Help : PhoneApplicationPage
    {
        public Help()
        {
            InitializeComponent();
        }
    }
}
