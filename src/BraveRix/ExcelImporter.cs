/*
 * Reads tag rows from the first worksheet of an .xlsx file with EPPlus, one SettingTagsDisplay per
 * row below the header.
 */
using System.Collections.Generic;

using OfficeOpenXml;
using System.IO;
using BraveRix.Model;

namespace BraveRix
{
    public class ExcelImporter
    {
        public static List<SettingTagsDisplay> ImportExcel(string filePath)
        {
            List<SettingTagsDisplay> tags = new List<SettingTagsDisplay>();

            using (var package = new ExcelPackage(new FileInfo(filePath)))
            {
                package.Compatibility.IsWorksheets1Based = true;
                // With 1-based indexing set, Worksheets[1] is the first sheet in the workbook.
                var worksheet = package.Workbook.Worksheets[1];
                int rowCount = worksheet.Dimension.Rows;

                // Row 1 is a header and is skipped; columns A to C become TagId, TagText1 and
                // TagText2, and an empty cell gives null. A used range of A1:C4 yields three tags.
                for (int row = 2; row <= rowCount; row++)
                {
                    var tag = new SettingTagsDisplay
                    {
                        TagId = worksheet.Cells[row, 1].Value?.ToString(),
                        TagText1 = worksheet.Cells[row, 2].Value?.ToString(),
                        TagText2 = worksheet.Cells[row, 3].Value?.ToString(),
                    };

                    tags.Add(tag);
                }
            }

            return tags;
        }
    }
}
