/*
 * Runs the main window of an image-quality tool. The constructor sets the UI language and starts
 * an endless IPv4 polling loop. In the isLCTStartImage mode it can wait for a named device and
 * scan it. It also wires the collect-frequency callback, a 150 ms marquee timer for the device
 * name, a close guard and a device-change handler that reads the engine switches and the gamut
 * index from hardware. Import fills an ImageEngineCollectInfo, held in vm.imageEngineCollectInfo
 * and the left view model; export zips it into a .vglcx, send uploads its fine-gray data, and save
 * solidifies parameters. Both close paths stop scans and end the process with Environment.Exit(0).
 */
using CA410;
using Common.ImageQuality;
using Common.ImageQuality.CommonData;
using Common.ImageQuality.Enum;
using Common.ImageQuality.Interface;
using Common.Log;
using Common.Params;
using Commom.Helper;
using Controls.MessageBox;
using Discovery;
using ImageQualityEngine;
using ImageQualityEngine.Collection;
using ImageQualityEngine.MVVM;
using ImageQualityWindow.MVVM;
using ICSharpCode.SharpZipLib.Zip;
using Nova.Base.SplashToWPF;
using Nova.DeviceManager.MVVM;
using Nova.DMLayer.Object;
using Nova.PDLayer.Plugins.ChipCommon.Helper;
using Nova.SampleFrameWork.Utilities;
using Nova.SILayer.FourthGenerationNetworkLayer;
using ProtocalLibComomon;
using ScanBoardAccessor;
using SI.ControllerMode;
using SI.ControllerMode.Enum;
using SI.ControllerMode.Equipment;
using SI.ControllerMode.Event;
using SI.ControllerMode.NetWork;
using SI.ControllerNetworkLayer;
using SI.MarsProxy.Mars;
using Singleton;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using ImageQualityCommon = ImageQuality.ImageQualityCommon;

namespace ImageQualityWindow
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The window's DataContext, assigned in the constructor. Its imageEngineCollectInfo is
        /// written by import and read by export, send and btnSava2_Click, and its deviceChanged
        /// flag is polled and cleared by the marquee timer.
        /// </summary>
        private MainWindowVM vm = new MainWindowVM();
        /// <summary>
        /// Starts true and only deviceName_Click sets it to false, and never back. The 30-second
        /// device wait loop stops as soon as it turns false, and OnMarsControllerScanCompleted then
        /// no longer writes the configured device name into deviceName.
        /// </summary>
        bool useLctDevice = true;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so RunningTimer_Elapsed
        /// must go through the Dispatcher before it touches deviceName.
        /// </summary>
        System.Timers.Timer RunningTimer = new Timer();
        /// <summary>
        /// The measured pixel width of deviceName.Text, recomputed on every timer tick and compared
        /// with textblockActualWidth to decide whether the name scrolls.
        /// </summary>
        public double textblockWidth = 0;
        public double textblockActualWidth = 0;

        /// <summary>
        /// ConstValue.ProgramConfig must already be assigned, which ReadConfigFile guarantees,
        /// because the language check dereferences it before anything else.
        /// </summary>
        public MainWindow()
        {
            ConstValue.Instance.IsCabinetTool = false;
            //先默认中文
            if (ConstValue.ProgramConfig.LastLangExtern != null)
            {
                // UpdateLanguage is called only when a saved language exists and differs from
                // zh-CN, with zh-CN as the first argument and the saved value as the second. For
                // example, a saved "en-US" gives UpdateLanguage("zh-CN", "en-US") and CurLang
                // "en-US". A null or "zh-CN" value only sets CurLang to zh-CN and skips the call.
                if (ConstValue.ProgramConfig.LastLangExtern != "zh-CN")
                {
                    global::Language.LanguageHelper.UpdateLanguage("zh-CN", ConstValue.ProgramConfig.LastLangExtern);
                    ConstValue.CurLang = ConstValue.ProgramConfig.LastLangExtern;
                }
                else
                {
                    ConstValue.CurLang = "zh-CN";
                }
            }
            else
            {
                ConstValue.CurLang = "zh-CN";
            }
            // SharpZipLib then uses the UTF-8 code page for zip entry names. This is set before
            // InitializeComponent and well before btnExport_Click builds an archive.
            ZipConstants.DefaultCodePage = Encoding.UTF8.CodePage;
            // Must run before any use of named elements such as deviceName, leftImageQuality,
            // cb_collectHz or btnSend below.
            InitializeComponent();

            // The loop has no exit condition, so it runs every 3 seconds for the life of the
            // process, which Environment.Exit ends. The finally makes the 3-second pause happen
            // even when GetIpV4Strs throws, and the returned list is discarded here.
            Task.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        NetWorkOperUtils.GetIpV4Strs();
                    }
                    finally
                    {
                        System.Threading.Thread.Sleep(3000);
                    }
                }
            });


            // ControlName is the full reference text for the marquee. RunningTimer_Elapsed pauses
            // when the rotated text matches it again, and it resets deviceName.Text to this value
            // after a device change.
            ConstValue.Instance.ControlName = LangStrResource.ModeBase.GetLangStrEx("正在同步设备信息...", "Device_Syncronizing");
            deviceName.IsEnabled = true;


            LCTMarsServerProxy.Instance.ResetProxy();
            // Only the isLCTStartImage start path pre-selects a device. In demo mode the selector
            // is disabled and shows a fixed text with no hardware wait. Otherwise, a non-empty
            // DeviceName starts the automatic wait and scan below.
            if (Frame.CustomCommon.CommonApplication.ConstValue.isLCTStartImage)
            {
                if (Frame.CustomCommon.CommonApplication.ConstValue.IsDemoTest)
                {
                    deviceName.IsEnabled = false;
                    deviceName.Text = "COM99";
                }
                else if (!string.IsNullOrEmpty(Frame.CustomCommon.CommonApplication.ConstValue.DeviceName))
                {
                    bool closeWindow = false;
                    // Subscribed before DoScanLCT can run so the completion event is not missed.
                    // The handler removes itself, so it reacts to one scan completion per
                    // subscription.
                    NormalSingleton<Discovery.Discovery>.Instance.AddEventListener(CustomEventEnum.MarsControllerScanCompleted, OnMarsControllerScanCompleted);
                    // The wait runs off the UI thread so the window stays responsive. The splash
                    // is shown through Dispatcher.Invoke because it is a WPF window.
                    Task.Run(() =>
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Splasher.Status = LangStrResource.ModeBase.GetLangStrEx("正在同步设备信息...", "Device_Syncronizing");
                            Splasher.Show(typeof(Nova.Base.SplashToWPF.WaitWindow));
                        }));
                        try
                        {
                            // Polls about once a second, at most 30 times, for an equipment whose
                            // PortName equals DeviceName. A match starts DoScanLCT, sets
                            // closeWindow and leaves the loop at once. Thirty misses, or the user
                            // clicking the device name (useLctDevice false), end the loop without
                            // a scan.
                            int timeout = 0;
                            while (timeout < 30 && useLctDevice)
                            {
                                if (LCTMarsServerProxy.Instance.Equipments.Exists(r => r.PortName.Equals(Frame.CustomCommon.CommonApplication.ConstValue.DeviceName)))
                                {
                                    NormalSingleton<Discovery.Discovery>.Instance.DoScanLCT(Frame.CustomCommon.CommonApplication.ConstValue.DeviceName);
                                    closeWindow = true;
                                    break;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(1000);
                                    timeout++;
                                }
                            }
                        }
                        catch
                        {
                            // Any exception in the wait closes the splash here. The finally block
                            // below still runs afterwards.
                            Splasher.Close();
                        }
                        finally
                        {
                            // Runs only while no equipment is selected yet. The prompt "refresh
                            // and select device" becomes both ControlName and deviceName.Text. If
                            // a scan was started, the splash stays open with the receiver-card
                            // discovery status; on timeout or manual cancel it is closed.
                            if (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count == 0)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    ConstValue.Instance.ControlName = LangStrResource.ModeBase.GetLangStrEx("请刷新并选择设备!", "Device_RefreshAndSelect");
                                    deviceName.Text = ConstValue.Instance.ControlName;
                                    if (closeWindow)
                                    {
                                        Splasher.Status = LangStrResource.ModeBase.GetLangStrEx("正在发现接收卡...", "Device_FoundCards");
                                    }
                                    else
                                        Splasher.Close();
                                }));
                            }
                        }
                    });
                }
            }

            Nova.DeviceManager.DeviceManagerWindow device = Nova.DeviceManager.DeviceManagerWindow.Instance;

            this.DataContext = vm;
            cb_collectHz.SelectedIndex = 5;

            // The callback only forwards to LightGunCommon.Instance.SwitchHz and returns its bool
            // unchanged. If the left panel's DataContext does not implement IImaeQuality, no
            // callback is installed.
            IImaeQuality imageQuality = leftImageQuality.DataContext as IImaeQuality;
            if (imageQuality != null)
            {
                imageQuality.CollectHz = hz =>
                {
                    if (LightGunCommon.Instance.SwitchHz(hz))
                    {
                        return true;
                    }
                    return false;
                };
            }
            // Each 150 ms tick can rotate the device name by one character, which makes a name
            // wider than its box scroll.
            RunningTimer.Interval = 150;
            RunningTimer.Elapsed += RunningTimer_Elapsed;
            RunningTimer.Start();
            // Closing is cancelled while the left panel's CollectStatusPro is anything but Normal,
            // so collection must be stopped first. The cast throws if the DataContext is not an
            // ImageQualityLeft_VM.
            this.Closing += (s, e) =>
            {
                if(((ImageQualityLeft_VM)leftImageQuality.DataContext).CollectStatusPro!=CollectStatus.Normal)
                {
                    NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("请先停止采集。", "pleaseStopCollect"), NovaMessageBoxImage.Information);
                    e.Cancel = true;
                    return;
                }
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Visibility = Visibility.Hidden;
                }
                // Shutdown work runs in the background after the main window is hidden. It stops
                // the controller and receiver-card scans, closes the proxy server only when not
                // started in isLCTStartImage mode, and refreshes the tray and notify icons.
                // Environment.Exit(0) then ends the process, including the IPv4 polling loop.
                Task.Run(new Action(() =>
                {
                    NormalSingleton<XxControllerScanService>.Instance.StopScan();
                    Nova.SampleFrameWork.Common.NormalSingleton<ReceiverCardScanService>.Instance.StopScan();
                    if (!Frame.CustomCommon.CommonApplication.ConstValue.isLCTStartImage)
                    {
                        LCTMarsServerProxy.Instance.CloseServer();
                    }
                    Commom.Helper.KillProcessHelper.RefreshTrayIcon();
                    Commom.Helper.KillProcessHelper.RefreshNotifyIcon();
                    Environment.Exit(0);
                }));
            };

            //切换设备的时候，刷新参数
            DeviceManagerWindowViewModel.Instance.DeviceChangeEvent += () =>
            {
                // IsEditing stays true for the whole hardware read. The finally resets it even
                // when a command throws, so it cannot stay stuck at true.
                try
                {
                    ConstValue.Instance.IsEditing = true;
                    // Reads happen only when at least one equipment is selected; otherwise the
                    // handler only toggles IsEditing.
                    if (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList != null && NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count > 0)
                    {
                        // Each command returns a status and a value. A switch in ON_OFF_State is
                        // overwritten only when its own status is Success, so a failed read keeps
                        // the previous state. The log line below still prints all three returned
                        // values.
                        var xbitResult = ImageQualityCommon.Instance.ImageQualityCommand.GetScannerXBitEN();
                        var coeffResult = ImageQualityCommon.Instance.ImageQualityCommand.GetGrayCoefficientEN();
                        if (xbitResult.Item1 == PackageResult.Success)
                            ON_OFF_State.Instance.IsXbitEN = xbitResult.Item2;
                        if (coeffResult.Item1 == PackageResult.Success)
                            ON_OFF_State.Instance.IsGrayCoefficientEN = coeffResult.Item2;
                        var readResult= ImageQualityCommon.Instance.ImageQualityCommand.Read18bitSwitc();
                        if (readResult.Item1 == PackageResult.Success)
                            ON_OFF_State.Instance.Bit18Switch = readResult.Item2;
                        
                        LogHelper.WriteLog(new MsgInfo() { Content = $"画质引擎开关状态获取完成，{xbitResult.Item2},{coeffResult.Item2},{readResult.Item2}", FileNamePath = PathEnum.WorkMode });
                        // On success the first element of Item2 becomes ColorIndex. On failure
                        // ColorIndex is forced to 0, which the panel sync below treats as the
                        // original gamut.
                        var result = ImageQualityCommon.Instance.ImageQualityCommand.ReadColorGamutIndex();
                        if (result.Item1)
                        {
                            Common.ImageQuality.CommonData.ON_OFF_State.Instance.ColorIndex = result.Item2[0];
                        }
                        else
                        {
                            Common.ImageQuality.CommonData.ON_OFF_State.Instance.ColorIndex = 0;
                        }

                        //将色域下拉选择框重新
                        if (this.leftImageQuality.DataContext is ImageQualityLeft_VM imageVm)
                        {
                            // Only the right-hand view model of CollectModels[0] is synced, and
                            // indexing throws if that list is empty. The entry whose Key equals
                            // ColorIndex is selected, and colour temperature is enabled only for
                            // Key > 0. For example, index 2 present selects it and enables
                            // temperature. An index missing from the list falls back to the Key 0
                            // entry with temperature disabled.
                            if (imageVm.CollectModels[0].UserControl.DataContext is ImageQualityRight_VM right)
                            {
                                var colourGamut = right.ColourGamut_ItemSource.FirstOrDefault(x => x.Key == Common.ImageQuality.CommonData.ON_OFF_State.Instance.ColorIndex);
                                if (colourGamut != null)
                                {
                                    right.SelectColourGamut = colourGamut;
                                    if (colourGamut.Key > 0)
                                    {
                                        right.ColorTemptureEnable = true;
                                    }
                                    else
                                    {
                                        right.ColorTemptureEnable = false;
                                    }
                                }
                                else
                                {
                                    right.SelectColourGamut = right.ColourGamut_ItemSource.FirstOrDefault(x => x.Key == 0);
                                    right.ColorTemptureEnable = false;
                                }
                            }
                        }

                        LogHelper.WriteLog(new MsgInfo() { Content = "画质引擎色域状态获取完成，"+ string.Join(" ", result.Item2), FileNamePath = PathEnum.WorkMode });

                        // The send button's enabled state follows
                        // ConstFunctionList.Instance.FineGrayScale3, re-read on every device
                        // change that has a selection.
                        this.btnSend.IsEnabled = ConstFunctionList.Instance.FineGrayScale3;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged to the WorkMode log. The user sees no message, and
                    // the switch states keep whatever was stored before the exception.
                    LogHelper.WriteLog(new MsgInfo() { Content = "画质引擎开关状态获取异常：" + ex.Message, FileNamePath = PathEnum.WorkMode });
                }
                finally
                {
                    ConstValue.Instance.IsEditing = false;
                }
            };
        }

        /// <summary>
        /// Unsubscribing first makes this run once for the subscription made in the constructor.
        /// The rest runs on the UI thread. It records DeviceName as the last selected connection
        /// device, refreshes the device manager list and executes its confirm command so that
        /// device becomes selected.
        /// </summary>
        private void OnMarsControllerScanCompleted(ICustomEvent evt)
        {
            NormalSingleton<Discovery.Discovery>.Instance.RemoveEventListener(CustomEventEnum.MarsControllerScanCompleted, OnMarsControllerScanCompleted);
            this.Dispatcher.Invoke(new Action(() =>
            {
                NormalSingleton<SelectedEquipmentManager>.Instance.LastSelectConnectionDevice = Frame.CustomCommon.CommonApplication.ConstValue.DeviceName;
                DeviceManagerWindowViewModel.Instance.OnAfterRefreshOrLoad();
                DeviceManagerWindowViewModel.Instance.ConfirmSelectionsCommand.Execute(null);
                // A manual click on the device name clears useLctDevice, so the automatic name
                // does not overwrite what the user chose.
                if (useLctDevice)
                {
                    ConstValue.Instance.ControlName = Frame.CustomCommon.CommonApplication.ConstValue.DeviceName;
                    deviceName.Text = Frame.CustomCommon.CommonApplication.ConstValue.DeviceName;
                }
            }));
        }

        /// <summary>
        /// Dispatcher.Invoke receives an async lambda as Func&lt;Task&gt;, so Invoke returns at the
        /// first await. The timer thread is not blocked during the delays, and the code after each
        /// await resumes on the UI thread.
        /// </summary>
        private void RunningTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Func<Task>(async () =>
            {
                textblockActualWidth = deviceName.ActualWidth;
                // FormattedText measures the full text in the control's font at the current DPI
                // scale. This is the width the text would need, not the width it is given.
                textblockWidth = new System.Windows.Media.FormattedText(deviceName.Text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new System.Windows.Media.Typeface(deviceName.FontFamily, deviceName.FontStyle, deviceName.FontWeight, deviceName.FontStretch), deviceName.FontSize, deviceName.Foreground, System.Windows.Media.VisualTreeHelper.GetDpi(deviceName).PixelsPerDip).Width;
                // The text scrolls only when it is wider than the control's actual width minus 10
                // and is not empty. One step moves the first character to the end, so "ABCDE"
                // becomes "BCDEA".
                if (textblockWidth > textblockActualWidth - 10 && deviceName.Text != "")
                {
                    var text = deviceName.Text.Substring(0, 1);
                    deviceName.Text = deviceName.Text.Remove(0, 1);
                    deviceName.Text = deviceName.Text + text[0];
                    // When a full rotation brings the text back to ControlName, the timer pauses
                    // for 2 seconds so the whole name can be read before scrolling resumes.
                    if (deviceName.Text == ConstValue.Instance.ControlName)
                    {
                        RunningTimer.Stop();
                        await Task.Delay(2000);
                        RunningTimer.Start();
                    }
                }
                // After a device change the timer stops for 1 second. deviceName.Text is then
                // reset to ControlName and the flag is cleared, so scrolling restarts from the
                // start of the new name.
                if (vm.deviceChanged)
                {
                    RunningTimer.Stop();
                    await Task.Delay(1000);
                    deviceName.Text = ConstValue.Instance.ControlName;
                    vm.deviceChanged = false;
                    RunningTimer.Start();
                }
            })
            );
        }

        /// <summary>
        /// Static, so it can run before any window exists. It guarantees ConstValue.ProgramConfig
        /// is non-null: a missing file or a failed LoadConfigFile both fall back to a default
        /// ToolConfig.
        /// </summary>
        public static void ReadConfigFile()
        {
            if (!File.Exists(ConstPathValue.APPLICATION_CONFIG_FILE))
            {
                ConstValue.ProgramConfig = new ToolConfig();
            }
            else if (!ToolConfig.LoadConfigFile(ConstPathValue.APPLICATION_CONFIG_FILE, out ConstValue.ProgramConfig))
            {
                ConstValue.ProgramConfig = new ToolConfig();
            }
        }
        private void btnminclick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Applies the same collection guard as the Closing handler. It then exits through
        /// Environment.Exit itself, so the Closing handler never runs on this path.
        /// </summary>
        private void btncloseclick(object sender, RoutedEventArgs e)
        {
            if (((ImageQualityLeft_VM)leftImageQuality.DataContext).CollectStatusPro != CollectStatus.Normal)
            {
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("请先停止采集。", "pleaseStopCollect"), NovaMessageBoxImage.Information);
                return;
            }
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Visibility = Visibility.Hidden;
            }
            Task.Run(new Action(() =>
            {

                // The hardware lock is reset to Normal only for the device whose Ip matches
                // LastSelectConnectionDevice. When no entry matches, the lock is left as it is and
                // shutdown continues.
                var deviceInfo = NormalSingleton<XxDeviceInfoManagerService>.Instance.DeviceInfoList.Find(r => r.Ip.Equals(NormalSingleton<SelectedEquipmentManager>.Instance.LastSelectConnectionDevice));
                if (deviceInfo != null)
                {
                    NormalSingleton<XxControllerHwController>.Instance.SetHwLock(deviceInfo.Ip, HwlockMode.Normal, "");
                }

                NormalSingleton<XxControllerScanService>.Instance.StopScan();
                Nova.SampleFrameWork.Common.NormalSingleton<ReceiverCardScanService>.Instance.StopScan();
                if (!Frame.CustomCommon.CommonApplication.ConstValue.isLCTStartImage)
                {
                    LCTMarsServerProxy.Instance.CloseServer();
                }
                Commom.Helper.KillProcessHelper.RefreshTrayIcon();
                Commom.Helper.KillProcessHelper.RefreshNotifyIcon();
                Environment.Exit(0);
            }));
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the event handled so the mouse-down does not reach elements underneath after
            // the window drag starts.
            if (e.LeftButton == MouseButtonState.Pressed) this.DragMove();
            e.Handled = true;
        }
        /// <summary>
        /// Replaces the left panel's collect models with a single checked model whose frequency is
        /// parsed from Value. For example, "60" gives CollectHz 60f, and a non-numeric Value throws
        /// FormatException. Init runs last, after CollectModels and SelectCollectModel are both
        /// set.
        /// </summary>
        private void ComboBox_SelectionChanged(Common.Public.Models.KeyAndValue temp)
        {
            if (temp == null) return;
            if (temp is Common.Public.Models.KeyAndValue result)
            {
                ImageQualityLeft_VM imageQualityLeft_VM = (ImageQualityLeft_VM)(leftImageQuality.DataContext);
                var collectModels = new System.Collections.ObjectModel.ObservableCollection<CollectModel>();
                collectModels.Add(new CollectModel()
                {
                    CollectHz = Convert.ToSingle(result.Value.ToString()),
                    ModeName = "模式1",
                    UserControl = new ImageQualityRight(),
                    IsCheck = true,
                });
                imageQualityLeft_VM.CollectModels = collectModels;
                imageQualityLeft_VM.SelectCollectModel = imageQualityLeft_VM.CollectModels[0];
                imageQualityLeft_VM.Init();
            }
        }


        /// <summary>
        /// Same rebuild as the KeyAndValue overload, driven by the combo box event. OriginalSource
        /// must be a ComboBox or the cast throws. A null selection or an item that is not a
        /// KeyAndValue leaves the collect models unchanged.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var selectItem = ((System.Windows.Controls.ComboBox)e.OriginalSource).SelectedItem;
            if (selectItem == null) return;
            if (selectItem is Common.Public.Models.KeyAndValue result)
            {
                ImageQualityLeft_VM imageQualityLeft_VM = (ImageQualityLeft_VM)(leftImageQuality.DataContext);
                var collectModels = new System.Collections.ObjectModel.ObservableCollection<CollectModel>();
                collectModels.Add(new CollectModel()
                {
                    CollectHz = Convert.ToSingle(result.Value.ToString()),
                    ModeName = "模式1",
                    UserControl = new ImageQualityRight(),
                    IsCheck = true,
                });
                imageQualityLeft_VM.CollectModels = collectModels;
                imageQualityLeft_VM.SelectCollectModel = imageQualityLeft_VM.CollectModels[0];
                imageQualityLeft_VM.Init();
            }
        }
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog of = new System.Windows.Forms.OpenFileDialog();

                of.Filter = $"{LangStrResource.ModeBase.GetLangStrEx("画质文件", "Device_ImageConfig")}(*.nrf/*.vglcx)|*.nrf;*.vglcx";
                if (of.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Nova.Base.SplashToWPF.Splasher.Show(typeof(Nova.Base.SplashToWPF.WaitWindow));
                    Nova.Base.SplashToWPF.Splasher.Status = "";
                    // Passed by ref, so LoadImageQualityFile may replace this object. The false
                    // branch covers any file it rejects.
                    PreciseGrayscaleCoef preciseGrayscale = new Nova.DMLayer.Object.PreciseGrayscaleCoef();
                  
                    if (ImageQualityHelper.LoadImageQualityFile(of.FileName, ref preciseGrayscale))
                    {
                        ImageEngineCollectInfo imageInfo = new ImageEngineCollectInfo();
                        imageInfo.ColorGamutInfo = new LEDColorGamutInfo();
                        imageInfo.ImageQualityConfig = new ImageQualityConfig();
                        // Fine-gray data is created only when the red coefficient array is
                        // non-empty. The green, blue and magnitude arrays are copied without their
                        // own checks.
                        if (preciseGrayscale != null
                             && preciseGrayscale.RGrayCoefData != null
                            && preciseGrayscale.RGrayCoefData.Length > 0)
                        {
                            imageInfo.FineGrayInfo = new LEDFineGrayInfo();
                            imageInfo.FineGrayInfo.RGrayCoeffs = preciseGrayscale.RGrayCoefData;
                            imageInfo.FineGrayInfo.GGrayCoeffs = preciseGrayscale.GGrayCoefData;
                            imageInfo.FineGrayInfo.BGrayCoeffs = preciseGrayscale.BGrayCoefData;
                            imageInfo.FineGrayInfo.Magnitudes = preciseGrayscale.Magnitude;
                        }
                        // The LED and target gamuts are converted independently, so a file may
                        // supply one without the other.
                        if (preciseGrayscale.LEDColorGamnut != null)
                        {
                            imageInfo.ColorGamutInfo.LEDColorGamnut = ColorManagerDataConvert.ConvertGamutExtendToColorGamut(preciseGrayscale.LEDColorGamnut);
                        }
                        if (preciseGrayscale.TargetColorGamnut != null)
                        {
                            imageInfo.ColorGamutInfo.TargetColorGamnut = ColorManagerDataConvert.ConvertGamutExtendToColorGamut(preciseGrayscale.TargetColorGamnut);
                        }
                        if (!string.IsNullOrEmpty(preciseGrayscale.LEDBrightInfo))
                        {
                            imageInfo.LEDBrightInfo = JsonHelper.FromJson<Common.ImageQuality.CommonData.LEDBrightInfo>(preciseGrayscale.LEDBrightInfo);
                        }
                        // The gamut list is taken only when it has more than one entry, and entry
                        // 0 is then renamed to the localized "original gamut" text. A null
                        // ColourGamut_ItemSource throws and falls to the catch below.
                        if (preciseGrayscale.ColourGamut_ItemSource.Count > 1)
                        {
                            imageInfo.ImageQualityConfig.ColourGamut_ItemSource = preciseGrayscale.ColourGamut_ItemSource;
                            if (imageInfo.ImageQualityConfig.ColourGamut_ItemSource.Count > 0)
                            {
                                preciseGrayscale.ColourGamut_ItemSource[0].DispalyName = LangStrResource.ModeBase.GetLangStrEx("原始色域", "img_OriginGamut");
                            }
                        }
                        // This handler expects the DataContext to be the ImageQualityLeft_VM_exe
                        // subtype, while the other handlers cast to ImageQualityLeft_VM.
                        ImageQualityLeft_VM_exe left = (ImageQualityLeft_VM_exe)leftImageQuality.DataContext;
                        // ColorGamutInfo is assigned earlier in this method and never cleared, so
                        // the gamut result is always pushed to the right panel. Brightness is
                        // pushed only when the file had brightness JSON.
                        if (imageInfo.ColorGamutInfo != null)
                            ((ImageQualityRight_VM)left.SelectCollectModel.UserControl.DataContext).ReturnResurt(new ColorGamutCollect(), imageInfo, "");
                        if (imageInfo.LEDBrightInfo != null)
                            ((ImageQualityRight_VM)left.SelectCollectModel.UserControl.DataContext).ReturnResurt(new BrightnessCollect(), imageInfo.LEDBrightInfo, "");

                        // Because ColorGamutInfo is always set here, IsComplete effectively
                        // depends on whether fine-gray coefficients were found.
                        if (imageInfo.ColorGamutInfo != null && imageInfo.FineGrayInfo != null)
                            left.SelectCollectModel.IsComplete = true;
                        else
                            left.SelectCollectModel.IsComplete = false;
                        Nova.Base.SplashToWPF.Splasher.Close();
                        // The same instance is stored in the window's vm and in the left view
                        // model. Send, export and btnSava2_Click read vm.imageEngineCollectInfo.
                        vm.imageEngineCollectInfo = imageInfo;
                        left.imageEngineCollectInfo = imageInfo;
                        ((ImageQualityRight_VM)left.SelectCollectModel.UserControl.DataContext).InitHisCollect();
                        NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("导入成功", "Burn_ImportSuccess"), NovaMessageBoxImage.Information);
                    }
                    else
                    {
                        Nova.Base.SplashToWPF.Splasher.Close();
                        NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("画质文件错误,导入失败", "img_quiltyFileErrorImportFailed"), NovaMessageBoxImage.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during load or conversion is logged, the splash is closed and the
                // same "file error" message as a rejected file is shown.
                LogHelper.WriteLog(new MsgInfo() { Content = "画质引擎文件导入失败：" + ex.Message, FileNamePath = PathEnum.WorkMode });
                Nova.Base.SplashToWPF.Splasher.Close();
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("画质文件错误,导入失败", "img_quiltyFileErrorImportFailed"), NovaMessageBoxImage.Information);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((ImageQualityLeft_VM)leftImageQuality.DataContext).SaveData();
                ImageEngineCollectInfo imageEngineCollect = vm.imageEngineCollectInfo;
                // Export continues only when vm holds an ImageEngineCollectInfo and the selected
                // model's IsComplete is not null. Otherwise the "no gamut or gray collected" error
                // is shown.
                if (imageEngineCollect != null && ((ImageQualityLeft_VM)leftImageQuality.DataContext).SelectCollectModel.IsComplete != null)
                {
                    string filepath = "";
                    System.Windows.Forms.SaveFileDialog sf = new System.Windows.Forms.SaveFileDialog();
                    sf.Filter = LangStrResource.ModeBase.GetLangStrEx("画质引擎文件", "img_ImageFile") + "(*.vglcx)|*.vglcx";
                    sf.DefaultExt = ".vglcx";

                    if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        filepath = sf.FileName;
                        Splasher.Show(typeof(WaitWindow));
                        Splasher.Status = LangStrResource.ModeBase.GetLangStrEx("开始导出", "img_StartExport");
                        // Luminance is validated after the file name is chosen. On failure the
                        // method returns after the warning, and the finally block closes the
                        // splash.
                        if (imageEngineCollect == null || !ImageQualityValueHelper.ImageLuminanceLegal(imageEngineCollect))
                        {
                            NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("画质引擎亮度或者色域的亮度存在非法值，请检查。", "ColorNumberLightErr"), NovaMessageBoxImage.Warning);
                            return;
                        }

                        string colorgamutJson = JsonHelper.ToJson(imageEngineCollect.ColorGamutInfo, false);
                        string fineGrayJson = JsonHelper.ToJson(imageEngineCollect.FineGrayInfo, true);
                        Dictionary<string, byte[]> dictionary = new Dictionary<string, byte[]>();

                        #region 色域处理
                        // Builds a tag-based text with one block per gamut entry whose Value is
                        // non-null, named after the gamut's Name. Each block holds Red, Green,
                        // Blue and White items with Lum, Cx and Cy rounded to 4 decimals, so a Lum
                        // of 123.456789 is written as 123.4568. A Value that is not a ColorGamut
                        // throws InvalidCastException.
                        var colorGamuList = imageEngineCollect.ImageQualityConfig.ColourGamut_ItemSource;
                        StringBuilder sb = new StringBuilder("<ColorGamutInfo>\r\n");
                        foreach (var item in colorGamuList)
                        {
                            if (item.Value != null)
                            {
                                sb.Append("<" + ((Common.ImageQuality.CommonData.ColorGamut)item.Value).Name + ">\r\n");
                                //红色
                                sb.Append("<RedItem>\r\n");
                                sb.Append("<LedColor>RedLed</LedColor>\r\n");
                                sb.Append($"<LedLum>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).RedPoint.Lum, 4)}</LedLum>\r\n");
                                sb.Append($"<LedCx>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).RedPoint.X, 4)}</LedCx>\r\n");
                                sb.Append($"<LedCy>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).RedPoint.Y, 4)}</LedCy>\r\n");
                                sb.Append("</RedItem>\r\n");

                                //绿色
                                sb.Append("<GreenItem>\r\n");
                                sb.Append("<LedColor>GreenLed</LedColor>\r\n");
                                sb.Append($"<LedLum>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).GreenPoint.Lum, 4)}</LedLum>\r\n");
                                sb.Append($"<LedCx>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).GreenPoint.X, 4)}</LedCx>\r\n");
                                sb.Append($"<LedCy>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).GreenPoint.Y, 4)}</LedCy>\r\n");
                                sb.Append("</GreenItem>\r\n");

                                //蓝色
                                sb.Append("<BlueItem>\r\n");
                                sb.Append("<LedColor>BlueLed</LedColor>\r\n");
                                sb.Append($"<LedLum>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).BluePoint.Lum, 4)}</LedLum>\r\n");
                                sb.Append($"<LedCx>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).BluePoint.X, 4)}</LedCx>\r\n");
                                sb.Append($"<LedCy>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).BluePoint.Y, 4)}</LedCy>\r\n");
                                sb.Append("</BlueItem>\r\n");

                                //白色
                                sb.Append("<WhiteItem>\r\n");
                                sb.Append("<LedColor>WhiteLed</LedColor>\r\n");
                                sb.Append($"<LedLum>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).WhitePoint.Lum, 4)}</LedLum>\r\n");
                                sb.Append($"<LedCx>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).WhitePoint.X, 4)}</LedCx>\r\n");
                                sb.Append($"<LedCy>{Math.Round(((Common.ImageQuality.CommonData.ColorGamut)item.Value).WhitePoint.Y, 4)}</LedCy>\r\n");
                                sb.Append("</WhiteItem>\r\n");

                                sb.Append("</" + ((Common.ImageQuality.CommonData.ColorGamut)item.Value).Name + ">\r\n");
                            }
                        }
                        sb.Append("</ColorGamutInfo>");
                        #endregion

                        // Entry names inside the archive are fixed. Gamut and fine-gray JSON are
                        // added only when non-empty, brightness only when present, and
                        // colorgamut2.cfg always, so every archive has at least that entry.
                        if (!string.IsNullOrEmpty(colorgamutJson))
                            dictionary.Add("niccpath.nicc", Encoding.UTF8.GetBytes(colorgamutJson));
                        if (!string.IsNullOrEmpty(fineGrayJson))
                            dictionary.Add("graypath.gray", Encoding.UTF8.GetBytes(fineGrayJson));
                        dictionary.Add("colorgamut2.cfg", Encoding.UTF8.GetBytes(sb.ToString()));
                        if (imageEngineCollect.LEDBrightInfo != null)
                            dictionary.Add("brightpath.bright", Encoding.UTF8.GetBytes(JsonHelper.ToJson(imageEngineCollect.LEDBrightInfo, false)));
                        // The dictionary entries are packed into one in-memory zip, which is then
                        // written to the path chosen in the dialog.
                        byte[] data = ZipUtils.CompressionData(dictionary, null, 0, Encoding.UTF8);
                        FileHelper.WriteFileFromBytes(filepath, data);
                        Splasher.Close();
                        NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("导出完成。", "exportexcel_finish"), NovaMessageBoxImage.Information);
                    }
                }
                else
                {
                    Splasher.Close();
                    NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("导出错误，未做色域或灰度采集。", "img_ExportErrorNoGamautOrGray"));
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and logged. The finally block below closes the splash on every
                // path, including a cancelled dialog or an early return.
                NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("导出异常：", "img_ExportError") + ex.Message);
                LogHelper.WriteLog(new MsgInfo() { Content = "画质引擎文件导出异常：" + ex.Message, FileNamePath = PathEnum.WorkMode });
            }
            finally
            {
                Splasher.Close();
            }
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // In demo mode the success message is shown without any hardware call or validation.
            if (Frame.CustomCommon.CommonApplication.ConstValue.IsDemoTest)
            {
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("发送成功", "CabinetStr_SendSucess"), NovaMessageBoxImage.Information);
                return;
            }
            if (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList == null || NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count == 0)
            {
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("请先选择设备。", "img_PlsSelectDeviceFirst"), NovaMessageBoxImage.Information);
                return;
            }

            // Upload requires a selected device, an imported or collected ImageEngineCollectInfo
            // and fine-gray data, checked in that order, each with its own message.
            ImageEngineCollectInfo imageEngineCollect = vm.imageEngineCollectInfo;

            if (imageEngineCollect == null)
            {
                NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("请先进行导入", "imgquality_PleaseImport"));
                return;
            }
            if (imageEngineCollect.FineGrayInfo == null)
            {
                NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("未进行灰度标定", "imgquality_NoGray"));
                return;
            }
            // The R, G and B coefficient arrays go up in one call, and magnitudes are uploaded
            // only after that succeeds. The first non-Success result stops the sequence with its
            // own error, so a failed coefficient upload never sends magnitudes.
            if (ImageQualityCommon.Instance.ImageQualityCommand.UpLoadGrayCoefficient(new Tuple<byte[], byte[], byte[]>(
                imageEngineCollect.FineGrayInfo.RGrayCoeffs, imageEngineCollect.FineGrayInfo.GGrayCoeffs, imageEngineCollect.FineGrayInfo.BGrayCoeffs)) != (uint)PackageResult.Success)
            {
                NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("上传精细灰度系数失败！", "img_UpMagicGrayFailed"));//精细灰度系数
                return;
            }
            if (ImageQualityCommon.Instance.ImageQualityCommand.UpLoadGrayMagnitude(imageEngineCollect.FineGrayInfo.Magnitudes) != (uint)PackageResult.Success)
            {
                NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("上传Magnitude系数失败！", "img_UpMgDataFailed"));
                return;
            }
            NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("发送成功", "CabinetStr_SendSucess"), NovaMessageBoxImage.Information);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Demo mode reports solidify success without touching hardware.
            if (Frame.CustomCommon.CommonApplication.ConstValue.IsDemoTest)
            {
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("固化成功。", "CabinetStr_SolidifySucess"), NovaMessageBoxImage.Information);
                return;
            }
            if (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList == null || NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count == 0)
            {
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("请先选择设备。", "img_PlsSelectDeviceFirst"), NovaMessageBoxImage.Information);
                return;
            }
            Splasher.Show(typeof(WaitWindow));
            Splasher.Status = LangStrResource.ModeBase.GetLangStrEx("开始发送", "CabinetStr_Sending");
            // NetLocal, NetRemote and MCSCommonController connections first run a SolidParam call
            // with a mode-specific byte array, and a failure there aborts with the splash closed.
            // Other connection modes skip this step.
            if (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.NetLocal)
            {
                if (SendScanBoardParameters.Instance.Param.SolidParam(true, null, false, new byte[] { 0x00, 0x01, 0x00, 0x00 }) != (uint)PackageResult.Success)
                {
                    Splasher.Close();
                    NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("固化失败。", "CabinetStr_SolidifyFail"));
                    return;
                }
            }
            else if (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.NetRemote || NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.MCSCommonController)
            {
                if (SendScanBoardParameters.Instance.Param.SolidParam(true, null, false, new byte[] { 0x05 }) != (uint)PackageResult.Success)
                {
                    Splasher.Close();
                    NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("固化失败。", "CabinetStr_SolidifyFail"));
                    return;
                }
            }


            // The plain SolidParam call runs for every connection mode that reaches this point,
            // and its result alone decides the final message.
            var solidResult = SendScanBoardParameters.Instance.Param.SolidParam(true, null, false);
            Splasher.Close();
            if (solidResult != (uint)PackageResult.Success)
            {
                NovaMessageBox.ShowError(LangStrResource.ModeBase.GetLangStrEx("固化失败。", "CabinetStr_SolidifyFail"));
            }
            else
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("固化成功。", "CabinetStr_SolidifySucess"), NovaMessageBoxImage.Information);
        }

        private void deviceName_Click(object sender, RoutedEventArgs e)
        {
            // Marks the device choice as manual before the device manager opens. This ends any
            // pending automatic wait and stops the scan-complete handler from renaming the device.
            useLctDevice = false;
            Nova.DeviceManager.DeviceManagerWindow.Instance.Show();
        }

        private void btnSava2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens, and no message is shown, unless vm holds an
                // ImageEngineCollectInfo and the left panel has a selected collect model.
                // SaveData's bool result picks the success or failure message.
                if (vm.imageEngineCollectInfo != null)
                {
                    var imageModel = (ImageQualityLeft_VM)leftImageQuality.DataContext;
                    if (imageModel != null && imageModel.SelectCollectModel != null)
                    {
                        var result = imageModel.SaveData();
                        if (result)
                        {
                            NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("保存成功。", "CabinetStr_SaveSucess"), NovaMessageBoxImage.Information);
                        }

                        else
                        {
                            NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("保存失败。", "CabinetStr_SaveFail"), NovaMessageBoxImage.Information);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from SaveData are shown with their message and written to the
                // WorkMode log.
                NovaMessageBox.Show(LangStrResource.ModeBase.GetLangStrEx("保存异常:", "CabinetStr_SaveEx") + ex.Message, NovaMessageBoxImage.Information);
                Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Content = "保存异常" + ex.Message, FileNamePath = Common.Log.PathEnum.WorkMode });
            }
        }
    }
}
