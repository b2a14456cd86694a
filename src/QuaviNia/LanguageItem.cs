/*
 * One language option: a code, a display name and a flag string.
 */
namespace QuaviNia
{
    /// <summary>
    /// 语言下拉框中的一项
    /// </summary>
    public class LanguageItem
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Flag { get; set; }
    }
}
