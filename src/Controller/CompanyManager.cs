/*
 * Second scene, where the user picks between two variants of the chosen printer model. Each button
 * records its choice in Dev.isCJ and moves on to the Work scene. On skips this screen for the D
 * model.
 */
using PP_480_Manager.Device;
using PP_480_Manager.Layout;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PP_480_Manager.Controller
{
    class CompanyManager : SceneMethod
    {
        private UserControl_Company uc_Company = null;

        public override void Init()
        {
            uc_Company = ClientWindowManager.ClientSceneManager.WindowMainClient.Company_View;      // 연결
            // Both buttons share one handler, which tells them apart by the control's Name, so
            // renaming a button in XAML changes which value is stored.
            uc_Company.btn1.Click += new RoutedEventHandler(ToWork);                                // 메인함수에 있는 컨펌 유저컨트롤에 있는 버튼에 이벤트핸들러를 붙힘.
            uc_Company.btn2.Click += new RoutedEventHandler(ToWork);
        }
        private void ToWork(object sender, RoutedEventArgs e)
        {
            //누른 버튼의 이름을 가져와서
            string btn_name = (sender as Button).Name;

            //Dev 클래스에 해당 제조사의 정보를 넣는다.
            setDevCompany(btn_name);
            //버튼에 대한 작업이 끝나면 Work 로 넘어가는 것.
            ClientWindowManager.ClientSceneManager.ChangeScene(ClientSceneManager.E_Scene.S_Work);
        }
        private void setDevCompany(string btn)
        {
            // Any name other than btn1 or btn2 leaves Dev.isCJ at its previous value, which starts
            // as false.
            switch (btn)
            {
                case "btn1":
                    Dev.isCJ = false;
                    break;
                case "btn2":
                    Dev.isCJ = true;
                    break;
            }
        }


        public override void Off()
        {
            uc_Company.Visibility = Visibility.Hidden;
        }

        public override void On()
        {
            Console.WriteLine(Dev.Name);
            // Relies on Dev.Name having been set by the Home scene; for the D model the variant is
            // not used, so the scene forwards straight to Work without becoming visible.
            if (Dev.Name.Equals(Dev.PP480D))
            {
                ClientWindowManager.ClientSceneManager.ChangeScene(ClientSceneManager.E_Scene.S_Work);
            }
            else
            {
                uc_Company.Visibility = Visibility.Visible;
            }
        }
    }
}
