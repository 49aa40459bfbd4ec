/*
 * Defines a WPF window whose constructor only builds its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace SalesPoint
{
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }
    }
}
