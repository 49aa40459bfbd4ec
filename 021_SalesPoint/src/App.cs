/*
 * Defines the WPF application object, whose constructor only runs the markup-generated
 * initialization.
 */
using System.Windows;

namespace SalesPoint
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }
    }
}
