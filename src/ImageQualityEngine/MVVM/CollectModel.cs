/*
 * Describes one collection mode for binding: its rate, name, hosted control and check state. Only
 * IsComplete raises PropertyChanged, so bound views do not refresh when the other properties
 * change after binding.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace ImageQualityEngine.MVVM
{
    public class CollectModel : INotifyPropertyChanged
    {
        private bool? isComplete;

        public event PropertyChangedEventHandler PropertyChanged;

        public float CollectHz { get; set; }
        public string ModeName { get; set; }
        public UserControl UserControl { get; set; }
        public bool IsCheck { get; set; }

        /// <summary>
        /// The nullable value gives three states, and each set raises the event even when the value
        /// is unchanged.
        /// </summary>
        public bool? IsComplete
        {
            get { return isComplete; }
            set
            {
                isComplete = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsComplete)));
            }
        }
    }
}
