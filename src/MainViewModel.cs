/*
 * Shows a backup folder as a tree and as a flat list, and deletes the entries the user ticks. The
 * constructor builds one root floderTree with all nested subfolders, selects it, and fills
 * LstFileInfo with the root's own folders and files; GetFiles refills that list for any folder
 * path. FileDel.IsSel marks entries: SetAllChecked sets it for all of them, and DeleteFiles
 * removes marked ones from disk, from the list and from the selected node's children.
 * DeleteEmptyFloder prunes empty folders under the root. Folders named 回收站 are skipped throughout,
 * and 每日保存 comes first in the tree but is kept out of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows;

namespace CleanBackup
{
    #region TreeModel
    public class MainViewModel : ModelBase
    {
        private String path;
        public MainViewModel(String BackupPath)
        {
            this.path = BackupPath;
            this.LstFileInfo = new ObservableCollection<FileDel>();
            this.LstFloder = new ObservableCollection<floderTree>();
            // Both collections must exist before this call, because InitFloderTree adds to them.
            InitFloderTree(this.path);
        }
        ///<summary>
        /// 构建文件目录树
        ///</summary>
        private void InitFloderTree(String path)
        {
            var targetDir = new DirectoryInfo(path);
            var pNode = new floderTree { Mc= targetDir.Name, FullPath= targetDir.FullName };
            LstFloder.Add(pNode);
            ListDir(targetDir, pNode);
            // The root is the only top-level node, so the selection starts there and the list
            // shows the root's contents.
            SelFloder = LstFloder.FirstOrDefault();
            GetFiles(path);
        }
        ///<summary>
        /// 遍历文件夹及其子文件夹
        ///</summary>
        private void ListDir(DirectoryInfo pDir, floderTree pNode)
        {
            var lstSubDir = new List<DirectoryInfo>();

            // Puts 每日保存 first, then the other subfolders oldest-created first; with B created
            // before C this gives 每日保存, B, C.
            if (pDir.GetDirectories().Any(o => o.Name == "每日保存")){
                lstSubDir.Add(pDir.GetDirectories().First(o => o.Name == "每日保存"));
                lstSubDir.AddRange(pDir.GetDirectories().Where(o=>o.Name!= "每日保存").OrderBy(o => o.CreationTime));
            }else{
                lstSubDir.AddRange(pDir.GetDirectories().OrderBy(o => o.CreationTime));
            }

            foreach (var di in lstSubDir) {
                // A 回收站 folder and everything beneath it are left out of the tree.
                if (!string.Equals(di.Name, "回收站")) {
                    var node = new floderTree { Mc = di.Name, FullPath = di.FullName };
                    node.Parent = pNode;
                    pNode.Children.Add(node);
                    ListDir(di, node);
                }
            }
        }
        ///<summary>
        /// 是否全选
        ///</summary>
        public void SetAllChecked(Boolean isChecked){
            // Setting IsSel raises PropertyChanged for each item, so every bound check box
            // updates.
            for (int i = 0; i < LstFileInfo.Count(); i++){
                LstFileInfo[i].IsSel = isChecked;
            }
        }
        ///<summary>
        /// 获取文件列表
        ///</summary>
        public void GetFiles(String folderPath)
        {
            try {
                var targetDir = new DirectoryInfo(folderPath);

                // Any exception below ends the listing without a message, leaving the list empty
                // or partly filled.
                LstFileInfo.Clear();
                foreach (var di in targetDir.GetDirectories().OrderBy(o=>o.CreationTime)) {
                    if (!string.Equals(di.Name, "回收站")) {
                        var fdel = new FileDel(di.Name, EnumMcTree.file, di.FullName);
                        // File.Exists returns false for a directory path, so subfolder entries get
                        // Lb floder, which DeleteFiles uses to choose Directory.Delete.
                        if (!File.Exists(di.FullName)) {
                            fdel.Lb = EnumMcTree.floder;
                        }
                        LstFileInfo.Add(fdel);
                    }
                    // After each addition any 每日保存 entry is taken out again, so that folder is not
                    // offered for deletion.
                    var ct = LstFileInfo.FirstOrDefault(o => o.Mc == "每日保存");
                    if (ct != null) {
                        LstFileInfo.Remove(ct);
                    }
                }
                // Files come after folders, oldest-created first, each shown by its name without
                // the extension.
                foreach (var ai in targetDir.GetFiles().OrderBy(o => o.CreationTime)) { 
                    var fdel = new FileDel(Path.GetFileNameWithoutExtension(ai.Name), EnumMcTree.file, ai.FullName);
                    LstFileInfo.Add(fdel);
                }
            }
            catch (Exception) {
                return;
            }
        }
        ///<summary>
        /// 删除选中的文件
        ///</summary>
        public void DeleteFiles()
        {
            // ToList copies the ticked items, so removing them from LstFileInfo inside the loop
            // does not disturb the iteration.
            var lstDel = LstFileInfo.Where(o => o.IsSel).ToList();
            if (lstDel.Count() == 0) { MessageBox.Show("当前没有选中的文件!", "提示", MessageBoxButton.OK, MessageBoxImage.Information); return; }
            // Confirmation is asked only when the tree selection is the root folder and every
            // listed entry is ticked; at the root, 3 of 3 ticked asks, while 2 of 3 does not.
            if (SelFloder.FullPath == new DirectoryInfo(path).FullName &&lstDel.Count == LstFileInfo.Count) {
                MessageBoxResult mbr = MessageBox.Show("当前操作会删除工程备份中所有的备份文件\n是否继续?", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                if (mbr == MessageBoxResult.Cancel) { return; }
            }
            try {
                foreach (var di in lstDel) {
                    if (di.Lb == EnumMcTree.floder) {
                        // The recursive delete removes the folder with its contents; a path that
                        // is already gone is skipped but still dropped from the list.
                        if (Directory.Exists(di.FullPath)) Directory.Delete(di.FullPath, true);
                        LstFileInfo.Remove(di);
                        // The listed folders are the children of the selected tree node.
                        var node = SelFloder.Children.FirstOrDefault(o=>o.FullPath == di.FullPath);
                        if (node != null) {
                            SelFloder.Children.Remove(node);
                        }
                    }
                    else {
                        if (File.Exists(di.FullPath)) File.Delete(di.FullPath);
                        LstFileInfo.Remove(di);
                    }
                }
            }
            catch (Exception ex) {
                // Items handled before the failing one stay deleted and out of the list, and no
                // success message follows.
                MessageBox.Show("文件删除失败!\n" + ex.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Error); return;
            }
            MessageBox.Show("文件删除成功!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        ///<summary>
        /// 删除空目录
        ///</summary>
        public void DeleteEmptyFloder()
        {
            var targetDir = new DirectoryInfo(path);
            DeleteFolder(targetDir);
        }
        ///<summary>
        /// 遍历删除空目录
        ///</summary>
        private void DeleteFolder(DirectoryInfo pDir)
        {
            //子文件夹不为空，调用遍历
            if (pDir.GetDirectories().Count() > 0) {
                // Children are handled before their parent, so a folder emptied by this pass can
                // be removed too; with root\A\B where B is empty, B goes, then A is empty and
                // goes.
                foreach (var di in pDir.GetDirectories()) {
                    if (!string.Equals(di.Name, "回收站")) {
                        DeleteFolder(di);
                    }
                }
            }
            //如果本来为空，或者下面已清空 ，则删除本目录
            if (pDir.GetDirectories().Count() == 0 && pDir.GetFiles().Count() == 0
                &&!string.Equals(pDir.Name,"每日保存")&&!string.Equals(pDir.Name, "工程备份")) {
                // Delete without the recursive flag removes only an empty folder. Folders named
                // 每日保存 or 工程备份 are kept even when empty, and a folder holding a 回收站 subfolder
                // still counts as non-empty.
                pDir.Delete();
            }
        }

        //定义文件目录列表属性
        private ObservableCollection<floderTree> _LstFloder;
        /// <summary>
        /// The setter notifies only when the whole collection is replaced; adds and removes are
        /// reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<floderTree> LstFloder {
            get { return _LstFloder; }
            set { _LstFloder = value; OnPropertyChanged("LstFloder"); }
        }
        //定义文件目录列表选中列属性
        private floderTree _SelFloder;
        /// <summary>
        /// DeleteFiles compares this node's path with the root and removes deleted folders from its
        /// Children.
        /// </summary>
        public floderTree SelFloder {
            get { return _SelFloder; }
            set { _SelFloder = value; OnPropertyChanged("SelFloder"); }
        }

        //定义文件列表属性
        private ObservableCollection<FileDel> _LstFileInfo;
        public ObservableCollection<FileDel> LstFileInfo {
            get { return _LstFileInfo; }
            set { _LstFileInfo = value; OnPropertyChanged("LstFileInfo"); }
        }
        //定义文件列表选中列属性
        private FileDel _SelFileInfo;
        public FileDel SelFileInfo {
            get { return _SelFileInfo; }
            set { _SelFileInfo = value; OnPropertyChanged("SelFileInfo"); }
        }
    }

    /// <summary>
    /// 文件目录TreeView对象
    /// </summary>
    public class floderTree : ModelBase
    {
        public floderTree()
        {
            Children = new ObservableCollection<floderTree>();
            // Nodes start expanded, so the tree opens fully shown; IsExpanded and IsSelected raise
            // no change notification.
            IsExpanded = true;
        }

        public bool IsExpanded { get; set; }

        public bool IsSelected { get; set; }

        public string Mc{ get; set; }

        public string FullPath { get; set; }

        private floderTree _parent;
        public floderTree Parent {
            get { return _parent; }
            set {
                // Assigning the same parent again raises no notification.
                if (value == _parent) { return; }
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }
        //子级列表
        public ObservableCollection<floderTree> Children { get; set; }
    }
    #endregion


    /// <summary>
    /// 界面展示对象
    /// </summary>
    public class FileDel : ModelBase
    {
        //定义文件或文件夹是否选中
        private Boolean isSel;
        public Boolean IsSel {
            get { return isSel; }
            set { isSel = value; OnPropertyChanged("IsSel"); }
        }
        //定义文件或文件夹名称
        public String Mc { get; set; }
        //定义清理级别
        public EnumMcTree Lb { get; set; }
        //定义文件或文件夹完整目录
        public String FullPath { get; set; }

        /// <summary>
        /// When fullpath is omitted it is an empty string; every entry starts unticked.
        /// </summary>
        public FileDel(String Mc, EnumMcTree Lb, String fullpath = "")
        {
            isSel = false;
            this.Mc = Mc;
            this.Lb = Lb;
            this.FullPath = fullpath;
        }
    }

    //清理文件类型枚举
    public enum EnumMcTree
    {
        errFile = 0,            // 错误文件
        floder = 1,             // 文件夹
        file = 2                // 文件
    }
}
