/*
 * Shows saved tag readings in viewDataGrid. LoadFileData picks a reader by file extension,
 * compared case-insensitively: .xlsx through EPPlus, .txt as comma-separated lines, and any other
 * extension binds an empty list. Both readers map rows to FileDataModel and parse the time with
 * DateTime.Parse under the current culture, so one unparsable time throws out of LoadFileData
 * before the grid is bound.
 */
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Windows.UI.ViewManagement;

namespace QuaviNia
{
    public partial class ViewFileWindow : Window
    {
        public ViewFileWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 文件数据模型
        /// </summary>
        public class FileDataModel
        {
            public int Count { get; set; }
            public string TagType { get; set; }
            public string TagCode { get; set; }
            public string Temperature { get; set; }
            public string FahrenheitTemperature { get; set; }
            public string DeviceSN { get; set; }
            public DateTime Time { get; set; }
        }

        public void LoadFileData(string filePath)
        {
            List<FileDataModel> dataList = new List<FileDataModel>();
            if (Path.GetExtension(filePath).Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                dataList = ReadExcelFile(filePath);
            }
            else if (Path.GetExtension(filePath).Equals(".txt", StringComparison.OrdinalIgnoreCase))
            {
                dataList = ReadTextFile(filePath);
            }
            // ItemsSource is replaced rather than appended to, so each load shows only the new
            // file's rows.
            viewDataGrid.ItemsSource = dataList;
        }

        private List<FileDataModel> ReadTextFile(string filePath)
        {
            List<FileDataModel> dataList = new List<FileDataModel>();
            // The reader is released by using even when a line fails to parse.
            using (StreamReader sr = new StreamReader(filePath))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Each line holds seven comma-separated fields, as SaveToText writes them;
                    // column 1 (the country code) is skipped, and a blank or shorter line is passed
                    // over.
                    string[] parts = line.Split(',');
                    if (parts.Length < 7)
                        continue;
                    // Fields past the seventh are ignored, and the time is parsed without a fixed
                    // format, so text written under another culture can parse differently or
                    // throw.
                    var data = new FileDataModel
                    {
                        TagType = parts[0].Trim(),
                        TagCode = parts[2].Trim(),
                        Temperature = parts[3].Trim(),
                        FahrenheitTemperature = parts[4].Trim(),
                        DeviceSN = parts[5].Trim(),
                        Time = DateTime.Parse(parts[6].Trim())
                    };
                    dataList.Add(data);
                }
            }
            return dataList;
        }

        public static List<FileDataModel> ReadExcelFile(string filePath)
        {
            var dataList = new List<FileDataModel>();

            // The package is disposed when reading ends or throws.
            using (var package = new ExcelPackage(new FileInfo(filePath)))
            {
                // 获取第一个工作表
                var worksheet = package.Workbook.Worksheets.FirstOrDefault();
                // 空工作表没有 Dimension
                if (worksheet == null || worksheet.Dimension == null)
                    return dataList;
                // 获取行数
                int rowCount = worksheet.Dimension.Rows;

                // 从第一行开始读取数据
                for (int row = 1; row <= rowCount; row++)
                {
                    // Every row from 1 to Dimension.Rows is taken as data, with no header skip, so
                    // a blank or non-date cell in column 5 throws; DeviceSN is not filled from the
                    // sheet.
                    var data = new FileDataModel
                    {
                        TagType = worksheet.Cells[row, 1].Text,
                        TagCode = worksheet.Cells[row, 2].Text,
                        Temperature = worksheet.Cells[row, 3].Text,
                        FahrenheitTemperature = worksheet.Cells[row, 4].Text,
                        Time = DateTime.Parse(worksheet.Cells[row, 5].Text)
                    };
                    dataList.Add(data);
                }
            }
            return dataList;
        }
    }
}
