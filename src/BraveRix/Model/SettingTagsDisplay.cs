/*
 * Plain data row for one tag's display settings: an id, two text lines and a status, all strings.
 */
namespace BraveRix.Model
{
    /// <summary>
    /// 标签显示设置：一行表格数据，由 Excel 导入或单条写入对话框生成。
    /// </summary>
    public class SettingTagsDisplay
    {
        public string TagId { get; set; }
        public string TagText1 { get; set; }
        public string TagText2 { get; set; }
        public string Status { get; set; }
    }
}
