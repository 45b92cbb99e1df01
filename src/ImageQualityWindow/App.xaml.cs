/*
 * Opens the main window using settings from the command line, and logs any unhandled exception the
 * runtime reports. The constructor hooks three exception sources: the UI dispatcher, the app
 * domain and unobserved tasks. Each handler writes the stack trace as an exception-level log
 * entry.
 */
using Common.Log;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ImageQualityWindow
{ 
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // These are subscribed in the constructor so they are in place before any window is
            // created.
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            // Any argument marks an image launch, but only the first is read. For example, "-demo"
            // turns on demo mode, while "DeviceA" becomes the device name.
            if (e.Args.Length > 0)
            {
                Frame.CustomCommon.CommonApplication.ConstValue.isLCTStartImage = true;
                if (e.Args[0] == "-demo")
                    Frame.CustomCommon.CommonApplication.ConstValue.IsDemoTest = true;
                else
                    Frame.CustomCommon.CommonApplication.ConstValue.DeviceName = e.Args[0];
            }
            // The config is read before the window is constructed.
            ImageQualityWindow.MainWindow.ReadConfigFile();
            new ImageQualityWindow.MainWindow().Show();
        }

        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            MsgInfo msg = new MsgInfo();
            msg.Caption = "Task线程未知异常：";
            // Only the stack trace is logged, not the exception message.
            msg.Content = e.Exception.StackTrace;
            msg.ErrLevel = ErrLevel.Exception;
            LogHelper.WriteLog(msg);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MsgInfo msg = new MsgInfo();
            msg.Caption = "未知异常：";
            msg.Content = (e.ExceptionObject as Exception).StackTrace;
            msg.ErrLevel = ErrLevel.Exception;
            LogHelper.WriteLog(msg);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the application running after logging.
            e.Handled = true;
            MsgInfo msg = new MsgInfo();
            msg.Caption = "未知异常：";
            msg.Content = e.Exception.StackTrace;
            msg.ErrLevel = ErrLevel.Exception;
            LogHelper.WriteLog(msg);
        }
    }
}
