/*
 * Forwards the window's tree-selection, select-all and delete events to the MainViewModel held in
 * DataContext; the handlers keep no state of their own.
 */
using System.Windows;

namespace CleanBackup
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must hold a MainViewModel before any handler fires, or this cast fails.
        /// </summary>
        private MainViewModel Vm { get { return (MainViewModel)DataContext; } }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var node = e.NewValue as floderTree;
            // A selection that is not a floderTree, such as null when the selection clears, is
            // ignored.
            if (node == null) { return; }
            Vm.SelFloder = node;
            Vm.GetFiles(node.FullPath);
        }

        private void SelectAll_Checked(object sender, RoutedEventArgs e)
        {
            Vm.SetAllChecked(true);
        }

        private void SelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            Vm.SetAllChecked(false);
        }

        private void DeleteFiles_Click(object sender, RoutedEventArgs e)
        {
            Vm.DeleteFiles();
        }

        private void DeleteEmptyFloder_Click(object sender, RoutedEventArgs e)
        {
            Vm.DeleteEmptyFloder();
            // Reloads the selected folder's list so that folders just removed no longer show.
            Vm.GetFiles(Vm.SelFloder.FullPath);
        }
    }
}
