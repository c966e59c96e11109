/*
 * Main window that starts the app and owns the loading overlay. The constructor builds the XAML
 * first, because the scene managers look up its views, then registers itself and initialises the
 * scenes. A static counter tracks running background jobs, so the shared overlay is hidden only
 * when the last one finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PP_480_Manager
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static so that background job handlers can show and hide the overlay without a window
        /// reference.
        /// </summary>
        public static Grid load = new Grid();

        private static int loadingStack = 0;

        public MainWindow()
        {
            InitializeComponent();
            // Points the static load at the XAML loading grid.
            load = loading;

            ClientWindowManager.Init(this); //스태틱으로 다른 곳에서 접근할 수 있게 만듬.
            Init();
        }
        public void Init()
        {
            ClientWindowManager.ClientSceneManager.Init(ClientWindowManager.WindowMainClient);
            Console.WriteLine("Window 실행");
        }

        #region 쓰레드 작업시 확인 (loadingStack)
        public static int LoadingStack
        {
            get
            {
                return loadingStack;
            }
            set
            {
                loadingStack = value;
            }
        }
        public static void LoadingStackUp()
        {
            LoadingStack++;
        }
        /// <summary>
        /// Never lowers the counter below zero; a call at zero does nothing.
        /// </summary>
        public static void LoadingStackDown()
        {
            if (!LoadingStackCheck())
            {
                LoadingStack--;
            }    
        }
        public static bool LoadingStackCheck()
        {
            if(LoadingStack == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
