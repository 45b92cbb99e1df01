/*
 * Code-behind for a WPF user control that loads its XAML and binds it to a view model.
 */
using ImageQualityEngine.MVVM;
using System.Windows.Controls;

namespace ImageQualityEngine
{
    public partial class ImageQualityRight : UserControl
    {
        public ImageQualityRight()
        {
            InitializeComponent();
            // Each control instance gets its own view model, so two instances share no state.
            DataContext = new ImageQualityRight_VM();
        }
    }
}
