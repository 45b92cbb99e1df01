/*
 * View model for the right panel: ReturnResurt receives collection results and stores them in
 * CollectInfo or BrightInfo, and InitHisCollect then builds the gamut list and the selection from
 * CollectInfo. Before a ColorGamutCollect result arrives, InitHisCollect falls back to a single
 * original-gamut entry whose value is null. Every setter raises PropertyChanged with its own
 * property name.
 */
using Common.ImageQuality.CommonData;
using Common.Log;
using Common.Public.Models;
using ImageQualityEngine.Collection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ImageQualityEngine.MVVM
{
    public class ImageQualityRight_VM : INotifyPropertyChanged
    {
        private List<KeyAndValue> colourGamut_ItemSource = new List<KeyAndValue>();
        private KeyAndValue selectColourGamut;
        private bool colorTemptureEnable;
        private ImageEngineCollectInfo collectInfo;
        private LEDBrightInfo brightInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<KeyAndValue> ColourGamut_ItemSource
        {
            get { return colourGamut_ItemSource; }
            set
            {
                colourGamut_ItemSource = value;
                OnPropertyChanged();
            }
        }

        public KeyAndValue SelectColourGamut
        {
            get { return selectColourGamut; }
            set
            {
                selectColourGamut = value;
                OnPropertyChanged();
            }
        }

        public bool ColorTemptureEnable
        {
            get { return colorTemptureEnable; }
            set
            {
                colorTemptureEnable = value;
                OnPropertyChanged();
            }
        }

        public ImageEngineCollectInfo CollectInfo
        {
            get { return collectInfo; }
            private set
            {
                collectInfo = value;
                OnPropertyChanged();
            }
        }

        public LEDBrightInfo BrightInfo
        {
            get { return brightInfo; }
            private set
            {
                brightInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A non-empty msg counts as failure: it is logged under the collector's type name and
        /// result is ignored. Otherwise result must match the collector's type or the cast throws,
        /// and other BaseCollect subclasses are dropped without effect.
        /// </summary>
        public void ReturnResurt(BaseCollect collect, object result, string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                LogHelper.WriteLog(new MsgInfo() { Caption = collect.GetType().Name, Content = msg, ErrLevel = ErrLevel.Exception, FileNamePath = PathEnum.WorkMode });
                return;
            }
            if (collect is ColorGamutCollect)
            {
                CollectInfo = (ImageEngineCollectInfo)result;
            }
            else if (collect is BrightnessCollect)
            {
                BrightInfo = (LEDBrightInfo)result;
            }
        }

        public void InitHisCollect()
        {
            // The null-conditional chain yields null when CollectInfo or its config is missing,
            // which is handled the same as an empty list.
            List<KeyAndValue> gamuts = CollectInfo?.ImageQualityConfig?.ColourGamut_ItemSource;
            if (gamuts == null || gamuts.Count == 0)
            {
                gamuts = new List<KeyAndValue>
                {
                    new KeyAndValue() { Key = 0, DispalyName = LangStrResource.ModeBase.GetLangStrEx("原始色域", "img_OriginGamut"), Value = CollectInfo?.ColorGamutInfo?.LEDColorGamnut }
                };
            }
            ColourGamut_ItemSource = gamuts;
            // Prefers the gamut whose Key equals the shared ColorIndex and otherwise falls back to
            // Key 0; for example, ColorIndex 3 with keys 0 to 2 selects key 0. The selection is
            // null only when neither key exists.
            SelectColourGamut = gamuts.FirstOrDefault(x => x.Key == ON_OFF_State.Instance.ColorIndex) ?? gamuts.FirstOrDefault(x => x.Key == 0);
            // The lifted comparison gives false for a null selection, so color temperature is
            // enabled only for a gamut with a key above 0, such as Key 2.
            ColorTemptureEnable = SelectColourGamut?.Key > 0;
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters pass no argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
