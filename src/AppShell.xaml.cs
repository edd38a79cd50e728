/*
 * Builds the shell's XAML-defined layout when the shell is created.
 */
namespace IxteNex
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
