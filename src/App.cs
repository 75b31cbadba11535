/*
 * Chooses the backup folder to clean and opens the WPF window on it. With exactly one command-line
 * argument, that argument is the folder. Otherwise the Area key of section Set in ..\Data\set.ini,
 * relative to the working directory, names a subfolder, and the folder becomes
 * ..\Data\<Area>\工程备份. If the config file or the folder is missing, a message is shown and the
 * program ends before any window exists.
 */
using System;
using System.Text;
using System.Windows;
using System.IO;

namespace CleanBackup {
    public partial class App : System.Windows.Application {

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [System.STAThreadAttribute()]
        public static void Main(string[] args) {

            string path = string.Empty;
            string configFile;
            if (args.Length != 1) {
                configFile = @"..\Data\set.ini";
                if (!File.Exists(configFile)) {
                    MessageBox.Show("当前没有可用的备份文件路径！", "提示", MessageBoxButton.OK, MessageBoxImage.Information); return;
                }
                path = @"..\Data\";
                StringBuilder area = new StringBuilder(255);
                // Reads at most 255 characters into area; for Area=A the path below becomes
                // ..\Data\A\工程备份.
                GetPrivateProfileString("Set", "Area", "", area, 255, configFile);
                path = Path.Combine(path, area + @"\工程备份");
                if (!Directory.Exists(path)) {
                    // A folder that was just created holds nothing to clean, so the program exits
                    // instead of opening an empty window.
                    Directory.CreateDirectory(path);
                    MessageBox.Show("当前没有需要清理的备份文件!", "提示", MessageBoxButton.OK, MessageBoxImage.Information); return;
                }
            }
            else {
                path = args[0];
                if (!Directory.Exists(path)) {
                    MessageBox.Show("当前没有可用的备份文件路径！", "提示", MessageBoxButton.OK, MessageBoxImage.Information); return;
                }
            }
            MainWindow w = new MainWindow();
            App app        = new App();
            app.InitializeComponent();
            app.MainWindow = w;
            // The view model builds its folder tree and file list in its constructor, so the
            // window's bindings see filled data before Show.
            MainViewModel vm = new MainViewModel(path);
            w.DataContext = vm;
            w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            w.Show();

            app.Run();

        }
    }
}
