/*
 * xUnit tests that build throwaway folder trees under a unique temp directory, construct
 * MainViewModel on them, and check the folder tree, the file list, select-all and empty-folder
 * deletion. xUnit creates a new instance for each test and disposes it afterwards, so each test
 * gets its own tree and it is removed when the test ends.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CleanBackup.Tests
{
    public class MainViewModelTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps each test's files apart from other tests and earlier
        /// runs.
        /// </summary>
        private readonly string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        // Makes the entries under temp: a name ending in / is a folder, any other a file.
        private string Make(params string[] entries)
        {
            foreach (var e in entries) {
                var full = Path.Combine(temp, e);
                // A file's parent folder is created first, because File.WriteAllText does not
                // create missing folders.
                if (e.EndsWith("/")) { Directory.CreateDirectory(full); }
                else { Directory.CreateDirectory(Path.GetDirectoryName(full)); File.WriteAllText(full, "x"); }
            }
            return temp;
        }

        public void Dispose()
        {
            if (Directory.Exists(temp)) { Directory.Delete(temp, true); }
        }

        [Fact]
        public void FolderTreeNestsSubfoldersWithDailyFirstAndWithoutRecycleBin()
        {
            // The root is the 工程备份 folder inside temp; the 回收站 folders at both depths are expected
            // to be left out of the tree.
            var root = Path.Combine(Make("工程备份/a/b/", "工程备份/a/回收站/", "工程备份/回收站/", "工程备份/每日保存/"), "工程备份");

            var vm = new MainViewModel(root);

            var top = Assert.Single(vm.LstFloder);
            Assert.Equal("工程备份", top.Mc);
            Assert.Same(top, vm.SelFloder);
            // 每日保存 is expected ahead of a, and neither 回收站 folder appears.
            Assert.Equal(new[] { "每日保存", "a" }, top.Children.Select(o => o.Mc));
            var a = top.Children[1];
            Assert.Same(top, a.Parent);
            Assert.Equal("b", Assert.Single(a.Children).Mc);
        }

        [Fact]
        public void GetFilesListsFoldersThenFilesWithoutExtension()
        {
            var root = Make("sub/", "回收站/", "每日保存/", "备份1.zip");
            var vm = new MainViewModel(root);

            // Folders come before files, the extension is dropped from Mc, and 回收站 and 每日保存 are
            // left out.
            Assert.Equal(new[] { "sub", "备份1" }, vm.LstFileInfo.Select(o => o.Mc));
            Assert.Equal(EnumMcTree.floder, vm.LstFileInfo[0].Lb);
            Assert.Equal(EnumMcTree.file, vm.LstFileInfo[1].Lb);
            Assert.Equal(Path.Combine(root, "备份1.zip"), vm.LstFileInfo[1].FullPath);

            // A folder that does not exist gives an empty list, not an exception.
            vm.GetFiles(Path.Combine(root, "gone"));
            Assert.Empty(vm.LstFileInfo);
        }

        [Fact]
        public void SetAllCheckedSelectsAllOrNone()
        {
            var vm = new MainViewModel(Make("sub/", "a.txt"));

            vm.SetAllChecked(true);
            Assert.All(vm.LstFileInfo, o => Assert.True(o.IsSel));
            vm.SetAllChecked(false);
            Assert.All(vm.LstFileInfo, o => Assert.False(o.IsSel));
        }

        [Fact]
        public void DeleteEmptyFloderKeepsDailyRecycleBinRootAndFoldersWithFiles()
        {
            // k keeps f.txt, so only its empty child e should go, while a and its empty b go
            // entirely.
            var root = Path.Combine(Make("工程备份/每日保存/", "工程备份/回收站/", "工程备份/a/b/", "工程备份/k/e/", "工程备份/k/f.txt"), "工程备份");
            var vm = new MainViewModel(root);

            vm.DeleteEmptyFloder();

            Assert.True(Directory.Exists(Path.Combine(root, "每日保存")));
            Assert.True(Directory.Exists(Path.Combine(root, "回收站")));
            Assert.False(Directory.Exists(Path.Combine(root, "a")));
            Assert.False(Directory.Exists(Path.Combine(root, "k", "e")));
            Assert.True(File.Exists(Path.Combine(root, "k", "f.txt")));

            // A root with nothing in it must itself survive the cleanup.
            var empty = Path.Combine(Make("空/工程备份/"), "空", "工程备份");
            new MainViewModel(empty).DeleteEmptyFloder();
            Assert.True(Directory.Exists(empty));
        }
    }
}
