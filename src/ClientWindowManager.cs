/*
 * Static holder that lets any class reach the main window and the single scene manager; Init only
 * creates the scene manager, so the window must call ClientSceneManager.Init itself afterwards.
 */
namespace PP_480_Manager
{
    internal static class ClientWindowManager
    {
        private static MainWindow mMainClient;
        private static ClientSceneManager mClientSceneManager;

        public static void Init(MainWindow window)
        {
            mMainClient = window;
            mClientSceneManager = new ClientSceneManager();     //윈도우매니저 안에서 신 매니저를 다룬다. => 이 장면 , 신매니저에서 화면을 관리함.
        }
        #region get & set

        public static MainWindow WindowMainClient { get { return mMainClient; } }

        public static ClientSceneManager ClientSceneManager { get { return mClientSceneManager; } }

        #endregion
    }
}
