/*
 * Lets the user log scanned tag readings and export them, keeping each ReadTagInfo in TagList and
 * its id in the shared MainWindow.sqlite store. AddTag both appends to the list and inserts the
 * id, while AddLog(ReadTagInfo) asks the store about the id to mark the line as repeated. Save
 * writes TagList to a new timestamped .xlsx or .txt file in the AppData Record folder. Export
 * first writes that same file and then copies it to wherever the save dialog points. Clear empties
 * the text box and the list but leaves the store untouched, so ids seen before still show as
 * repeated.
 */
using Microsoft.Win32;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace QuaviNia
{
    public partial class DeviceView : UserControl
    {
        // 记录列表（用于存储所有的记录）
        public List<ReadTagInfo> TagList { get; set; }

        // 构造函数
        public DeviceView()
        {
            InitializeComponent();
            TagList = new List<ReadTagInfo>();  // 初始化 TagList
        }

        // 添加日志
        public void AddLog(string log)
        {
            string text = LogTextBox.Text;
            // Newest entries go on top by rebuilding the whole text each time, so the cost of
            // every call grows with the log's length.
            LogTextBox.Text = $"{log}\n" + text;
            LogTextBox.ScrollToHome(); // 显示最新的数据
        }
        
        
        // 添加日志
        public void AddLog(ReadTagInfo tag)
        {
            string text = LogTextBox.Text;

            // The text " Repeated" comes from the localized "Repeated" resource and is added only
            // when the store already holds this id.
            if (MainWindow.sqlite.DoesTagIdExist(tag.Id))
            {
                string repeated = this.FindResource("Repeated").ToString();
                LogTextBox.Text = $"{tag.Id} {tag.Temperature} {tag.Time} {repeated}\n" + text;
            }
            else
            {
                LogTextBox.Text = $"{tag.Id} {tag.Temperature} {tag.Time}\n" + text;
            }

            LogTextBox.ScrollToHome(); // 显示最新的数据
        }

        // 添加标签到列表
        public void AddTag(ReadTagInfo tag)
        {
            // 将标签添加到TagList中
            TagList.Add(tag);
            // The id goes to the store only after the list add, so the store keeps ids even after
            // btnClear_Click empties the list.
            MainWindow.sqlite.InsertRecord(tag.Id);
        }

        // 保存按钮点击事件
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty result (neither radio button checked) matches no branch, so no file is
            // written, yet the success message still appears with an empty type name.
            string selectedFileType = GetSelectedFileType(); // 获取选中的文件类型

            try
            {
                // 获取存储数据的文件夹路径
                string folderPath = GetRecordFolderPath();

                if (selectedFileType == "Excel")
                {
                    // 如果选择了Excel格式，则保存为Excel文件
                    SaveToExcel(folderPath);
                }
                else if (selectedFileType == "Text")
                {
                    // 如果选择了文本格式，则保存为文本文件
                    SaveToText(folderPath);
                }

                // 显示保存成功的消息框
                MessageBox.Show(this.FindResource("Theloghasbeensavedas") + " " + selectedFileType, this.FindResource("success").ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"保存失败：{ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // 导出按钮点击事件
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string selectedFileType = GetSelectedFileType(); // 获取选中的文件类型

            // This builds the same path that GetRecordFolderPath builds and creates the same
            // folder.
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string softwareFolder = System.IO.Path.Combine(appData, "PelsaLix");
            string recordFolder = System.IO.Path.Combine(softwareFolder, "Record");

            if (!Directory.Exists(recordFolder))
            {
                // 不存在目录，创建
                Directory.CreateDirectory(recordFolder);
            }

            //查询数据文件
            string sourceFile = GetRecordFolderPath();

            // 根据选择的文件类型获取文件路径
            if (selectedFileType == "Excel")
            {
                // The method's result replaces the folder path with the full path of the newly
                // written file, which becomes the copy source; with no type selected, sourceFile
                // stays the folder path.
                sourceFile=  SaveToExcel(sourceFile);
            }
            else if (selectedFileType == "Text")
            {
                sourceFile = SaveToText(sourceFile);
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                FileName = Path.GetFileName(sourceFile) // 默认文件名
            };

            // Filter by all files or file type
            if (selectedFileType == "Excel")
            {
                // The filter lists other extensions too, but picking one only changes the target
                // name; the copied bytes stay those of the file written above.
                saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx|Excel 97-2003 files (*.xls)|*.xls|Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv";
            }
            else if (selectedFileType == "Text")
            {
                saveFileDialog.Filter = "Text files (*.txt)|*.txt|Excel files (*.xlsx)|*.xlsx|Excel 97-2003 files (*.xls)|*.xls|CSV files (*.csv)|*.csv";
            }

            saveFileDialog.Title = this.FindResource("export").ToString();

            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    string exportPath = saveFileDialog.FileName;

                    // Copy the file from source to destination
                    File.Copy(sourceFile, exportPath, true); // The 'true' parameter allows overwriting an existing file

                    MessageBox.Show(this.FindResource("Theloghasbeensavedas") + " " + exportPath, this.FindResource("success").ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"导出失败：{ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        // 获取保存文件夹路径
        private string GetRecordFolderPath()
        {
            // The folder is %AppData%\PelsaLix\Record; CreateDirectory also creates PelsaLix if it
            // is missing.
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string softwareFolder = Path.Combine(appData, "PelsaLix");

            string recordFolder = Path.Combine(softwareFolder, "Record");

            if (!Directory.Exists(recordFolder))
            {
                // 不存在目录，创建
                Directory.CreateDirectory(recordFolder);
            }
            return recordFolder;
        }

        // 保存为Excel文件
        private string SaveToExcel(string folderPath)
        {
            // 创建带有当前日期和时间的文件名
            string fileName = "Records_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss") + ".xlsx";
            // Names are unique only to the second: two saves within the same second give the same
            // path, and the later write replaces the earlier file.
            string filePath = Path.Combine(folderPath, fileName);

            // 创建一个 Excel 文件
            using (var package = new ExcelPackage())
            {
                // 创建一个新的工作表
                var worksheet = package.Workbook.Worksheets.Add("Records");

                // 遍历标签列表，写入数据
                for (int i = 0; i < TagList.Count; i++)
                {
                    var tag = TagList[i];

                    // EPPlus cells are 1-based, so tag i goes to row i+1, and there is no header
                    // row.
                    worksheet.Cells[i + 1, 1].Value = tag.TagType; // 设备类型（标签类型）
                    // Every occurrence of TagType is removed from the id, e.g. Id "AB123" with
                    // TagType "AB" gives "123".
                    worksheet.Cells[i + 1, 2].Value = tag.Id.Replace(tag.TagType, ""); // 温度编码（标签编号）
                    worksheet.Cells[i + 1, 3].Value = tag.Temperature; // 温度（摄氏）
                    worksheet.Cells[i + 1, 4].Value = tag.FahrenheitTemperature; // 温度（华式）
                    worksheet.Cells[i + 1, 5].Value = tag.Time; // 时间
                }

                package.Workbook.Properties.SetCustomPropertyValue("DeviceCount", TagList.Count.ToString());

                // 保存 Excel 文件
                File.WriteAllBytes(filePath, package.GetAsByteArray());
            }
            return filePath;
        }

        // 保存为文本文件
        private string SaveToText(string folderPath)
        {
            // 创建带有当前日期和时间的文件名
            string fileName = "Records_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss") + ".txt";
            string filePath = Path.Combine(folderPath, fileName);

            // 创建一个 text文本文件
            using (var writer = new StreamWriter(filePath))
            {
                // 遍历标签列表，写入数据
                foreach (var tag in TagList)
                {
                    // Fields are comma separated, some with a leading space, and unlike the Excel
                    // output this includes CountryCode, DeviceSN and the full Id.
                    writer.WriteLine($"{tag.TagType},{tag.CountryCode}, {tag.Id}, {tag.Temperature},{tag.FahrenheitTemperature}, {tag.DeviceSN}, {tag.Time}");
                }
                    
            }
            return filePath;
        }
        
        // 获取选中的文件类型
        private string GetSelectedFileType()
        {
            // IsChecked is a nullable bool, so the comparison with true treats null as unchecked.
            if (ExcelRadioButton.IsChecked == true)
                return "Excel";
            
            else if (TextRadioButton.IsChecked == true)
                return "Text";
            
            return string.Empty;
        }

        // 获取带扩展名的文件名
        private string GetFileNameWithExtension(string fileType)
        {
            // The file type strings match those returned by GetSelectedFileType; any other value
            // falls back to the .txt name.
            if (fileType == "Excel")
            {
                return "DeviceLogs.xlsx";
            }
            else if (fileType == "Text")
            {
                return "DeviceLogs.txt";
            }
            return "DeviceLogs.txt"; // 默认扩展名
        }

        public void ApplyLanguage(dynamic languageData)
        {
            // 动态修改界面组件的语言
            if (languageData != null)
            {
                // Because languageData is dynamic, a missing member such as save is only found at
                // run time, where it throws a RuntimeBinderException; a null argument leaves all
                // labels unchanged.
                btnSave.Content = languageData.save;
                btnExport.Content = languageData.export;
                labelFileType.Text = languageData.chooseFileType;
                btnClear.Content = languageData.clear;
            }
        }

        //清空日志
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Only the view and the list are reset; files already written in the Record folder and
            // ids in the store remain.
            LogTextBox.Clear();
            TagList.Clear();
        }
    }
}
