/*
 * First scene, where the user picks the printer model. Each of three buttons stores its model name
 * in Dev.Name through a shared handler keyed on the button's Name. It then opens the Company
 * scene, which decides whether a variant choice is still needed.
 */
using PP_480_Manager.Device;
using PP_480_Manager.Layout;
using System.Windows;
using System.Windows.Controls;

namespace PP_480_Manager.Controller
{
    class HomeManager : SceneMethod
    {
        private UserControl_Home uc_Home = null;
        public override void Init()
        {
            uc_Home = ClientWindowManager.ClientSceneManager.WindowMainClient.Home_View;

            uc_Home.btn1.Click += new RoutedEventHandler(ToCompany);
            uc_Home.btn2.Click += new RoutedEventHandler(ToCompany);
            uc_Home.btn3.Click += new RoutedEventHandler(ToCompany);

        }

        private void ToCompany(object sender, RoutedEventArgs e)
        {
            //클릭이벤트가 발생한 버튼의 요소의 이름을 가져온다.
            string btn_name = (sender as Button).Name;

            //Dev 클래스의 이름을 선택한 프린터기에 맞게 설정한다.
            setDevName(btn_name);

            //다 끝나면 Company 씬으로 넘어간다
            ClientWindowManager.ClientSceneManager.ChangeScene(ClientSceneManager.E_Scene.S_Company);
        }

        private void setDevName(string btn)
        {
            // btn1, btn2 and btn3 map to the E, BT and D names; an unknown name leaves Dev.Name
            // unchanged, and it is null before the first pick.
            switch (btn)
            {
                case "btn1":
                    Dev.Name = Dev.PP480E;
                    break;
                case "btn2":
                    Dev.Name = Dev.PP480BT;
                    break;
                case "btn3":
                    Dev.Name = Dev.PP480D;
                    break;
            }
        }
        public override void Off()
        {
            uc_Home.Visibility = Visibility.Hidden;
        }

        public override void On()
        {
            uc_Home.Visibility = Visibility.Visible;
        }
    }
}
