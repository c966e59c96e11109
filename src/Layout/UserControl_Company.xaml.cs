using System.Windows.Controls;

namespace PP_480_Manager.Layout
{
    /// <summary>
    /// UserControl_Company.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserControl_Company : UserControl
    {
        public UserControl_Company()
        {
            InitializeComponent();
        }
    }
}
