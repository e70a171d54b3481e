using System.Windows;

namespace WFPreview
{
    public partial class App : Application
    {
    }
}
