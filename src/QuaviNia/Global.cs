namespace QuaviNia
{
    /// <summary>
    /// 程序全局属性或数据
    /// </summary>
    public static class Global
    {
        #region 首页属性

        /// <summary>
        /// These are plain static fields with no locking; the strings stay null until something
        /// assigns them.
        /// </summary>
        public static string AppPath; //软件路径
        public static bool AppNeedSave = false; //软件是否需要执行保存操作
        public static ConfigString Config; //配置数据项

        #endregion 首页属性

        #region 语言属性(Lang)

        public static LangString Lang;
        public static LangString OldLang;

        #endregion 语言属性(Lang)

        #region 项目属性

        public static string CompanyName; //公司名称

        public static string StationName; //设备工况

        public static string MainBoardName; //设备名称

        public static string UserID; //用户账号

        public static string UserName; //用户姓名

        #endregion 项目属性
    }//Global End
}//Main End
