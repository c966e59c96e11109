using System.Windows.Controls;

namespace PP_480_Manager.Layout
{
    /// <summary>
    /// UserControl_Home.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserControl_Home : UserControl
    {
        public UserControl_Home()
        {
            InitializeComponent();
        }
    }
}
