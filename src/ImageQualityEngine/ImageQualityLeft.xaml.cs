/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace ImageQualityEngine
{
    public partial class ImageQualityLeft : UserControl
    {
        public ImageQualityLeft()
        {
            InitializeComponent();
        }
    }
}
