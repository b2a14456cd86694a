/*
 * Lists the .xlsx and .txt files in the PelsaLix\Record folder under the user's roaming
 * application data folder as DataGrid rows, newest first, with per-row view, export and delete
 * buttons. Init rebuilds fileDataList from disk; it runs from the constructor and again after each
 * deletion. Each button handler takes its FileInfoModel from the button's DataContext and rebuilds
 * the full path from that same folder plus FileName, so rows only stay usable while the files
 * remain there. Column headers come either from resources, when LanguageManager raises
 * LanguageChanged, or from a dynamic object passed to ApplyLanguage, and both write columns 0 to 4
 * by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32; // 引入SaveFileDialog
using BraveRix;
using OfficeOpenXml;

namespace QuaviNia
{
    public partial class FileRecordView : UserControl
    {
        // 数据列表
        private List<FileInfoModel> fileDataList = new List<FileInfoModel>();

        public FileRecordView()
        {
            InitializeComponent();
            // Init reads fileDataGrid, which only exists once InitializeComponent has loaded the
            // XAML, so this order is required.
            Init();
            // 订阅语言切换事件
            LanguageManager.LanguageChanged += RefreshLanguage;
        }

        /// <summary>
        /// FindResource searches up the element tree to the application resources and throws if a
        /// key is missing, so every key used here must exist in the loaded language resources.
        /// </summary>
        private void RefreshLanguage()
        {
            // 刷新DataGrid的列标题
            fileDataGrid.Columns[0].Header = this.FindResource("fileName").ToString();
            // Column positions are fixed: 0 name, 1 device count, 2 time, 3 type, 4 buttons;
            // reordering columns in XAML means changing these indexes here and in ApplyLanguage.
            fileDataGrid.Columns[1].Header = this.FindResource("number").ToString();
            fileDataGrid.Columns[2].Header = this.FindResource("time").ToString();
            fileDataGrid.Columns[3].Header = this.FindResource("ftype").ToString();
            fileDataGrid.Columns[4].Header = this.FindResource("opration").ToString();
        }

        /// <summary>
        /// The grid is bound to a sorted copy (ToList), not to fileDataList itself, so clearing the
        /// list does not change what is shown; nulling ItemsSource first leaves the grid empty if
        /// reading a file throws partway.
        /// </summary>
        public void Init()
        {
            // 清空列表
            fileDataList.Clear();
            // 清空DataGrid
            fileDataGrid.ItemsSource = null;
            // 默认路径为"C:\\Users\\用户\\AppData\\Roaming\\PelsaLix\\Record\\"
            string appDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string pelsaLixDir = Path.Combine(appDir, "PelsaLix");
            string recordDir = Path.Combine(pelsaLixDir, "Record");
            if (!Directory.Exists(recordDir))
            {
                // Creating the folder on first run keeps Directory.GetFiles from throwing
                // DirectoryNotFoundException; the search covers only the top level, with no
                // subfolders.
                Directory.CreateDirectory(recordDir);
            }
            var excelFiles = Directory.GetFiles(recordDir, "*.xlsx");
            var textFiles = Directory.GetFiles(recordDir, "*.txt");

            // 处理Excel文件
            foreach (var filePath in excelFiles)
            {
                // LastWriteTime is local time and becomes both the displayed save time and the
                // sort key.
                FileInfo fileInfo = new FileInfo(filePath);
                fileDataList.Add(new FileInfoModel
                {
                    FileName = fileInfo.Name,
                    DeviceCount = GetDeviceCountFromExcel(filePath),// 从Excel文件中获取设备数量
                    SaveTime = fileInfo.LastWriteTime,
                    FileType = "Excel"
                });
            }
            // 处理Text文件
            foreach (var filePath in textFiles)
            {
                FileInfo fileInfo = new FileInfo(filePath);

                // The text count is the number of lines File.ReadLines yields, blank lines
                // included; a file of three lines ending in a newline counts as 3.
                fileDataList.Add(new FileInfoModel
                {
                    FileName = fileInfo.Name,
                    DeviceCount = GetDeviceCountFromText(filePath), // 从文本文件中获取设备数量
                    SaveTime = fileInfo.LastWriteTime,
                    FileType = "Txt"
                });
            }
            // 更新DataGrid的ItemsSource，按时间倒序排序
            fileDataGrid.ItemsSource = fileDataList.OrderByDescending(file => file.SaveTime).ToList();
        }

        /// <summary>
        /// The row's file may have been removed since Init ran, so existence is checked before
        /// opening; ShowDialog blocks until the viewer closes.
        /// </summary>
        private void ViewButton_Click(object sender, RoutedEventArgs e)
        {
            // 获取选中行的数据
            FileInfoModel fileData = (FileInfoModel)(sender as Button).DataContext;
            string appDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string pelsaLixDir = Path.Combine(appDir, "PelsaLix");
            string recordDir = Path.Combine(pelsaLixDir, "Record");
            string filePath = Path.Combine(recordDir, $"{fileData.FileName}");
            // 实现查看文件逻辑
            if (!File.Exists(filePath))
            {
                MessageBox.Show("文件不存在，无法查看！", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // 实例化ViewFileWindow窗口
            ViewFileWindow viewFileWindow = new ViewFileWindow();
            // The data is loaded before the dialog is shown, so the window opens with the file
            // already read.
            viewFileWindow.LoadFileData(filePath);
            // 打开窗口
            viewFileWindow.ShowDialog();
        }

        /// <summary>
        /// Copies the stored file to a location the user picks, leaving the original in the Record
        /// folder.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // 获取选中行的数据
            FileInfoModel fileData = (FileInfoModel)(sender as Button).DataContext;
            string appDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string pelsaLixDir = Path.Combine(appDir, "PelsaLix");
            string recordDir = Path.Combine(pelsaLixDir, "Record");
            string filePath = Path.Combine(recordDir, $"{fileData.FileName}");
            // 实现导出文件逻辑
            if (!File.Exists(filePath))
            {
                MessageBox.Show("文件不存在，无法导出！", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // 弹出保存文件对话框
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                FileName = fileData.FileName, // 默认文件名
                Filter = fileData.FileType == "Excel" ? "Excel 文件 (*.xlsx)|*.xlsx" : "文本文件 (*.txt)|*.txt",
                Title = this.FindResource("export").ToString()
            };
            bool? result = saveFileDialog.ShowDialog();
            // ShowDialog returns false or null when the dialog is cancelled, and only true
            // continues to the copy.
            bool success = result == true;
            if (success)
            {
                // The third argument, true, lets File.Copy overwrite an existing target; any copy
                // failure, such as a locked or read-only target, shows an error instead of
                // propagating.
                try
                {
                    // 复制文件到用户选择的目录
                    File.Copy(filePath, saveFileDialog.FileName, true);
                    MessageBox.Show(this.FindResource("exportedsuccess").ToString(), this.FindResource("success").ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"导出文件时出错: {ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        /// <summary>
        /// 从Excel文件中获取设备数量
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private int GetDeviceCountFromExcel(string filePath)
        {
            // DeviceView.SaveToExcel 把数量存为自定义属性 DeviceCount
            using (var package = new ExcelPackage(new FileInfo(filePath)))
            {
                // A missing property yields null, and ToString through ?. stays null, so TryParse
                // fails and count is 0; non-numeric text also gives 0. If the file cannot be
                // opened as a package, the exception reaches Init.
                int.TryParse(package.Workbook.Properties.GetCustomPropertyValue("DeviceCount")?.ToString(), out int count);
                return count;
            }
        }
        /// <summary>
        /// 从文本文件中获取设备数量
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private int GetDeviceCountFromText(string filePath)
        {
            // DeviceView.SaveToText 每个标签写一行
            return File.ReadLines(filePath).Count();
        }

        /// <summary>
        /// Members are bound at run time, so an object lacking any of these five names throws when
        /// that line runs; null input leaves the headers unchanged.
        /// </summary>
        public void ApplyLanguage(dynamic languageData)
        {
            if (languageData != null)
            {
                fileDataGrid.Columns[0].Header = languageData.fileName;
                fileDataGrid.Columns[1].Header = languageData.number;
                fileDataGrid.Columns[2].Header = languageData.time;
                fileDataGrid.Columns[3].Header = languageData.ftype;
                fileDataGrid.Columns[4].Header = languageData.opration;
            }
        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // PathTooLongException derives from IOException and so must be caught before it; every
            // branch shows the same message. If the file no longer exists, nothing happens and the
            // row stays until the next Init.
            try
            {
                // 获取选中行的数据（通过按钮的 DataContext）
                FileInfoModel fileData = (FileInfoModel)(sender as Button).DataContext;

                // 定位文件路径
                string appDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string pelsaLixDir = Path.Combine(appDir, "PelsaLix");
                string recordDir = Path.Combine(pelsaLixDir, "Record");
                string filePath = Path.Combine(recordDir, fileData.FileName);

                // 检查文件是否存在
                if (File.Exists(filePath))
                {
                    // 弹出确认删除的对话框
                    string strResult = this.FindResource("msgDeleteConfirm").ToString();
                    string strResultTitle = this.FindResource("msgTitle").ToString();
                    // The confirmation shows the full path, so the user sees exactly which file
                    // will go.
                    MessageBoxResult result = MessageBox.Show(strResult + $": {filePath} ？", strResultTitle,
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    // After the delete, Init rereads the folder, so the row disappears and the
                    // other rows' counts and times are refreshed.
                    if (result == MessageBoxResult.Yes)
                    {
                        // 删除文件
                        File.Delete(filePath);

                        // 刷新数据列表，重新从磁盘读取文件并更新 DataGrid
                        this.Init();
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                MessageBox.Show($"删除文件时出错: {ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (PathTooLongException ex)
            {
                MessageBox.Show($"删除文件时出错: {ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (IOException ex)
            {
                MessageBox.Show($"删除文件时出错: {ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"删除文件时出错: {ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }

    /// <summary>
    /// One grid row; it has no change notification, so edits to an instance do not reach the grid
    /// until Init rebinds.
    /// </summary>
    public class FileInfoModel
    {
        /// <summary>
        /// This is the bare file name, with no folder, which every handler combines with the Record
        /// folder.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 0 when the count could not be read from an Excel file.
        /// </summary>
        public int DeviceCount { get; set; }
        public DateTime SaveTime { get; set; }
        public string FileType { get; set; }
    } // 定义一个类来存储文件数据
}
