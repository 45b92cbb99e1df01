/*
 * Keeps the collect models with a selected one and moves collected image-quality data between the
 * caller's imageEngineCollectInfo and the selected model's right-hand view model. The caller sets
 * the info and the selection first. Init then hands the gamut and brightness results to that view
 * model through ReturnResurt, marks the model complete, calls InitHisCollect and reports the
 * model's rate through CollectHz. SaveData goes the other way, writing the gamut chosen there into
 * the info as its target gamut.
 */
using Common.ImageQuality.CommonData;
using Common.ImageQuality.Enum;
using Common.ImageQuality.Interface;
using ImageQualityEngine.Collection;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ImageQualityEngine.MVVM
{
    public class ImageQualityLeft_VM : INotifyPropertyChanged, IImaeQuality
    {
        /// <summary>
        /// A public field shared with the caller: SaveData writes into this same object, so the
        /// caller sees the new target gamut.
        /// </summary>
        public ImageEngineCollectInfo imageEngineCollectInfo;
        private ObservableCollection<CollectModel> collectModels = new ObservableCollection<CollectModel>();
        private CollectModel selectCollectModel;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<CollectModel> CollectModels
        {
            get { return collectModels; }
            set
            {
                collectModels = value;
                OnPropertyChanged();
            }
        }

        public CollectModel SelectCollectModel
        {
            get { return selectCollectModel; }
            set
            {
                selectCollectModel = value;
                OnPropertyChanged();
            }
        }

        public CollectStatus CollectStatusPro { get; } = CollectStatus.Normal;

        /// <summary>
        /// Optional callback, given the selected model's rate at the end of Init; its bool result
        /// is not used.
        /// </summary>
        public Func<float, bool> CollectHz { get; set; }

        public void Init()
        {
            // Without a selection Init returns before anything else, the Hz callback included.
            if (SelectCollectModel == null)
            {
                return;
            }
            // The selected model's control must have an ImageQualityRight_VM as data context, as
            // this direct cast throws otherwise.
            ImageQualityRight_VM right = (ImageQualityRight_VM)SelectCollectModel.UserControl.DataContext;
            if (imageEngineCollectInfo != null)
            {
                right.ReturnResurt(new ColorGamutCollect(), imageEngineCollectInfo, "");
                // Complete only when both the colour gamut and the fine gray data exist;
                // brightness does not count.
                SelectCollectModel.IsComplete = imageEngineCollectInfo.ColorGamutInfo != null && imageEngineCollectInfo.FineGrayInfo != null;
                if (imageEngineCollectInfo.LEDBrightInfo != null)
                {
                    right.ReturnResurt(new BrightnessCollect(), imageEngineCollectInfo.LEDBrightInfo, "");
                }
            }
            // Runs whether or not there is collection info to pass on.
            right.InitHisCollect();
            CollectHz?.Invoke(SelectCollectModel.CollectHz);
        }

        public bool SaveData()
        {
            if (imageEngineCollectInfo == null)
            {
                // False only when there is no info object to write into.
                return false;
            }
            // A missing selection, a data context of another type or no selected gamut skips the
            // copy, yet SaveData still returns true.
            if ((SelectCollectModel?.UserControl.DataContext as ImageQualityRight_VM)?.SelectColourGamut?.Value is ColorGamut target)
            {
                // The gamut holder is created on first save so a target can be stored even when no
                // gamut was collected.
                if (imageEngineCollectInfo.ColorGamutInfo == null)
                {
                    imageEngineCollectInfo.ColorGamutInfo = new LEDColorGamutInfo();
                }
                imageEngineCollectInfo.ColorGamutInfo.TargetColorGamnut = target;
            }
            return true;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises its own
        /// name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
