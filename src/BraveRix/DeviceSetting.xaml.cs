/*
 * Hosts the device-settings view: tag rows imported from an Excel sheet or typed into
 * SingleWriteDialog are shown in viewDataGrid and written to the device through CTPortHelper over
 * serialPort. The grid's ItemsSource, a List<SettingTagsDisplay>, is the working list. The import,
 * clear and single-write handlers replace or extend it, and the batch write edits it in place.
 * Device writes run on worker tasks, and row status changes are marshalled back with
 * Dispatcher.Invoke before the grid is refreshed.
 */
using BraveRix.Model;
using QuaviNia;

using OfficeOpenXml;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BraveRix
{
	/// <summary>
	/// DeviceSetting.xaml 的交互逻辑
	/// </summary>
	public partial class DeviceSetting : UserControl
	{
		/// <summary>
		/// Starts as null and must be assigned by the owner before any device button is used, since
		/// every handler here passes it straight to CTPortHelper.
		/// </summary>
		public SerialPortHelper serialPort { get; set; } = null;

        public DeviceSetting()
        {
            InitializeComponent();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // 打开文件选择
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Excel 文件|*.xlsx";
            if (openFileDialog.ShowDialog() == true)
            {
                string filePath = openFileDialog.FileName;
                try
                {
                    // If ImportExcel throws, the assignment below is skipped, so the grid keeps
                    // the rows it showed before.
                    var tags = ExcelImporter.ImportExcel(filePath);
                    // Blank rows inside the sheet's used range come back with a null TagId and are
                    // dropped here.
                    tags.RemoveAll(t => string.IsNullOrEmpty(t.TagId));
                    viewDataGrid.ItemsSource=tags;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("导入失败：" + ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void btnGetCount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CTPortHelper.GetSetCount(serialPort);
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取失败：" + ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnGetStoredCount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The stored count comes back as text and is shown unchanged in tboxNum; a read
                // error leaves the box as it was.
                string count = CTPortHelper.GetSetCount(serialPort);
                tboxNum.Text = count;
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取失败：" + ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnClearStoredData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CTPortHelper.ClearSetCache(serialPort);
                MessageBox.Show("已清空");
            }
            catch (Exception ex)
            {
                MessageBox.Show("清空失败：" + ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void btnWriteDevice_Click(object sender, RoutedEventArgs e)
        {
            if (viewDataGrid.ItemsSource == null)
            {
                return;
            }
            // The bound list itself is edited: rows with an empty TagId are removed from it, so
            // they also leave the grid at its next refresh.
            var tags = viewDataGrid.ItemsSource as List<SettingTagsDisplay>;
            tags.RemoveAll(t => string.IsNullOrEmpty(t.TagId));
            if (tags.Count() == 0)
            {
                return;
            }

            // 设置进度条
            progressBar.Minimum = 0;
            // The bar counts rows: with three rows Maximum is 3, and the loop sets Value to 1, 2
            // and 3 as each write starts.
            progressBar.Maximum = tags.Count;
            progressBar.Value = 0;

            // 显示蒙版层
            maskGrid.Visibility = Visibility.Visible;

            // The loop runs off the UI thread, so every progress or status change goes through
            // Dispatcher.Invoke. Invoke waits until the UI has applied the change. A write that
            // throws ends the batch; the mask is hidden and the error shown.
            Task writing = Task.Run(() =>
            {
                int currentIndex = 0;
                foreach (var tag in tags)
                {
                    if (string.IsNullOrEmpty(tag.TagId))
                    {
                        currentIndex++;
                        continue;
                    }

                    // 更新进度条
                    Dispatcher.Invoke(() =>
                    {
                        // currentIndex is read here before the worker increments it below, so the
                        // first row displays 1, not 0.
                        progressBar.Value = currentIndex + 1;
                        progressText.Text = $"正在写入第 {currentIndex + 1} 条";
                        tag.Status = "正在写入";
                        viewDataGrid.Items.Refresh();
                    });
                    // Blocks the worker until the device write returns; if it throws, this row
                    // keeps the 正在写入 status while rows already done keep 写入完成.
                    CTPortHelper.SetTagDisplay(serialPort, tag);
                    currentIndex++;
                    Dispatcher.Invoke(() =>
                    {
                        tag.Status = "写入完成";
                        viewDataGrid.Items.Refresh();
                    });
                }
            });
            // await rethrows the worker's exception unwrapped, so ex.Message is the device error
            // itself; the mask is hidden on both paths because only the await sits inside the try.
            string message = "写入成功！";
            try
            {
                await writing;
            }
            catch (Exception ex)
            {
                message = "写入失败：" + ex.Message;
            }
            // 隐藏蒙版层
            maskGrid.Visibility = Visibility.Hidden;
            MessageBox.Show(message);
        }

        /// <summary>
        /// The entry is added to the current list, or to a new one if none is bound. The write then
        /// runs in the background, and this method returns before it finishes. The message box
        /// appears when the write completes or fails.
        /// </summary>
        private void btnWriteDeviceSingle_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SingleWriteDialog();
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                // 创建新的 SettingTagsDisplay 对象
                var newTag = new SettingTagsDisplay
                {
                    TagId = dialog.TagIdTextBox.Text,
                    TagText1 = dialog.TagText1TextBox.Text,
                    TagText2 = dialog.TagText2TextBox.Text,
                    Status = "正在写入"
                };

                // 将新记录添加到 viewDataGrid 的 ItemsSource 中
                var tags = viewDataGrid.ItemsSource as List<SettingTagsDisplay>;
                // After an import or btnClearShow_Click the source is already a List and the new
                // row is appended to it; a fresh list is bound only when no source exists yet.
                if (tags == null)
                {
                    tags = new List<SettingTagsDisplay>();
                    viewDataGrid.ItemsSource = tags;
                }
                tags.Add(newTag);
                viewDataGrid.Items.Refresh();

                // 异步写入数据到设备；写入出错时标记该行并提示
                Task.Run(() =>
                {
                    try
                    {
                        CTPortHelper.SetTagDisplay(serialPort, newTag);
                    }
                    catch (Exception ex)
                    {
                        // The row is marked 写入失败 and the error shown on the UI thread; the return
                        // skips the success update below.
                        Dispatcher.Invoke(() =>
                        {
                            newTag.Status = "写入失败";
                            viewDataGrid.Items.Refresh();
                            MessageBox.Show("写入失败：" + ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                        });
                        return;
                    }
                    
                    Dispatcher.Invoke(() =>
                    {
                        newTag.Status = "写入完成";
                        viewDataGrid.Items.Refresh();
                        MessageBox.Show("写入完成", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    });
                });
            }
        }

        private void btnClearShow_Click(object sender, RoutedEventArgs e)
        {
            // Binds an empty list rather than null, so later single writes append to it and a
            // batch write finds nothing to send.
            viewDataGrid.ItemsSource = new List<SettingTagsDisplay>();
        }
    }
}
