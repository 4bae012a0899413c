/*
 * Sets up the phone application: the constructor subscribes the unhandled-exception handler, loads
 * the XAML resources, then builds the root navigation frame, and under a debugger it also turns on
 * the frame-rate counter and keeps the screen from idling off. The frame is built once, guarded by
 * a flag, and becomes the root visual only after its first Navigated event, when that handler
 * detaches itself. Navigation failures and unhandled exceptions only break into an attached
 * debugger. Static fields at the end hold name, birthday, day and a people count that any code in
 * the app can read and write.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Birthday
{
    public partial class App : Application
    {
        /// <summary>
        /// 提供對電話應用程式之根幀的輕鬆存取。
        /// </summary>
        /// <returns>電話應用程式根幀。</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// 建構函式可以為 App 物件提供初始的進入點。
        /// </summary>
        public App()
        {
            // 全域處理未處理的例外狀況。 
            UnhandledException += Application_UnhandledException;

            // 初始化 Silverlight 資源。
            InitializeComponent();

            // 初始化電話應用程式 (包括 Silverlight 和 WindowsPhone70)。
            InitializePhoneApplication();

            // 如果有發現已附加的偵錯工具，請顯示 Silverlight 分析圖形和框架計數器。
            if (Debugger.IsAttached)
            {
                // 顯示目前的框架速率計數器。
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 防止此應用程式在偵錯期間關閉螢幕來避免螢幕閃爍。
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        // 在應用程式啟動時執行程式碼 (例如，從 [開始] 功能表)
        // 當應用程式重新啟動時，此程式碼不會執行。
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // 在應用程式於前景啟動時執行程式碼 (例如，從 [開始] 或從 [結束執行] 功能表)
        // 當應用程式重新啟動時，此程式碼不會執行。
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 如果停用應用程式，請執行程式碼 (例如，使用者切換至另一個應用程式)
        // 當應用程式重新啟動時，此程式碼不會執行。
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // 應用程式關閉時執行程式碼 (例如，使用者按一下 [返回])
        // 當應用程式重新啟動時，此程式碼不會執行。
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // 導覽失敗時執行程式碼
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // With no debugger attached this handler does nothing and does not mark the failure
            // handled.
            if (Debugger.IsAttached)
            {
                // 導覽已失敗，請進入偵錯工具
                Debugger.Break();
            }
        }

        // 發生未處理的例外狀況時執行程式碼
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // e.Handled is never set, so outside a debugger the exception keeps its default
            // outcome.
            if (Debugger.IsAttached)
            {
                // 發生未處理的例外狀況，請進入偵錯工具
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // 避免雙重初始化
        private bool phoneApplicationInitialized = false;

        // 請勿在此方法中加入任何其他程式碼
        private void InitializePhoneApplication()
        {
            // A second call returns here, so the frame is not rebuilt and its handlers are not
            // subscribed twice.
            if (phoneApplicationInitialized)
                return;

            // 使用 PhoneApplicationFrame 以建立根層，
            // 這將可啟用 Silverlight 頁面之間的瀏覽
            // 在電話上同時也啟用電話功能表的標準系統框架
            RootFrame = new PhoneApplicationFrame();
            // RootVisual is not set here; it is swapped in only once the first page has navigated,
            // in CompleteInitializePhoneApplication.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 處理瀏覽失敗
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Set only after the frame exists and both handlers are attached.
            phoneApplicationInitialized = true;
        }

        // 請勿在此方法中加入任何其他程式碼
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 設定根可視項目，從開始畫面切換至應用程式
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 移除此處理常式，因為已不再需要
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion

        /// <summary>
        /// Static, so the values live for the whole process and are shared by every reader; all
        /// three start as empty strings.
        /// </summary>
        public static string name = "", birthday = "",day="";
        /// <summary>
        /// Starts at zero.
        /// </summary>
        public static Int32 people = 0;
    }
}
