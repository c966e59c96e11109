/*
 * Switches the app among three screens, each owned by a manager that implements On and Off. Init
 * must run after the main window exists. It stores the window first, because each manager's Init
 * reads its view back through ClientWindowManager.ClientSceneManager.WindowMainClient. It then
 * wires the Home button and opens the Home scene. ChangeScene turns the other two managers off
 * before turning the chosen one on, so a manager's On may itself call ChangeScene and the later
 * call wins.
 */
using System.Windows;

namespace PP_480_Manager
{
    //장면을 전환 매니저
    internal class ClientSceneManager
    {
        /// <summary>
        /// S_Default is only the starting value; ChangeScene has no case for it and does nothing
        /// when passed it.
        /// </summary>
        public enum E_Scene
        {
            S_Home,
            S_Company,
            S_Work,
            S_Default
        }

        private MainWindow mMainWindow = null;

        private Controller.HomeManager mHomeManager = null;         // 장면 메서드가 들어있는 객체
        private Controller.CompanyManager mCompanyManager = null;   // "
        private Controller.WorkManager mWorkManager = null;         // "

        private E_Scene m_eScene = E_Scene.S_Default; // 장면 상태정보값을 가짐.

        public void Init(MainWindow window)
        {
            mMainWindow = window; //메인 윈도우를 받는다. 이것을 위해서 집어넣은 것이다.

            mHomeManager = new Controller.HomeManager();
            mCompanyManager = new Controller.CompanyManager();
            mWorkManager = new Controller.WorkManager();


            mHomeManager.Init();
            mCompanyManager.Init();
            mWorkManager.Init();

            m_eScene = E_Scene.S_Default;

            mMainWindow.Home.Click += new RoutedEventHandler(Home_Click);

            // Calling the handler directly with null arguments shows the Home scene at startup;
            // the handler ignores both arguments.
            Home_Click(null, null);
        }
        private void Home_Click(object sender, RoutedEventArgs e)
        {
            ChangeScene(E_Scene.S_Home);
        }

        #region get & set

        public MainWindow WindowMainClient { get { return mMainWindow; } } // 어디서든 윈도우를 가져올 수 있게 함.

        #endregion

        //장면 전환 ( 특정 장면으로 간다던가 등만 하면되는 것.
        public void ChangeScene(E_Scene eScene)
        {
            //여기서 작업할 환경을 해강하는게 달라진다.
            switch (eScene)
            {
                case E_Scene.S_Home:
                    {
                        mCompanyManager.Off();
                        mWorkManager.Off();
                        mHomeManager.On();
                    }
                    break;

                // Example: with Dev.Name set to the D model, this case hides Home and Work, then
                // CompanyManager.On calls ChangeScene(S_Work), which hides Company again and shows
                // Work.
                case E_Scene.S_Company:
                    {
                        mHomeManager.Off();
                        mWorkManager.Off();
                        mCompanyManager.On();
                    }
                    break;

                case E_Scene.S_Work:
                    {
                        mHomeManager.Off();
                        mCompanyManager.Off();
                        mWorkManager.On();
                    }
                    break;
            }


        }
    }
}
