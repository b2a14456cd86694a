/*
 * Holds a case-insensitive text table for one language pack and a catalogue of available pack
 * files, both read from XML shaped Root/LanguagePack[@Type]/Item[@Name,@Text]. Init scans a folder
 * to map each pack's Type to its path, and LoadLanguage replaces the text table with one pack's
 * items. StoreLanguage writes the table back in the same shape, so a stored pack can be reloaded.
 * The indexer lowercases keys and returns the key itself when no text exists. The SetProperty
 * methods use reflection to write new text into the DisplayName, Category and Description
 * attribute objects of a property, as found through TypeDescriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel;
using System.Reflection;

namespace QuaviNia
{
    public class LangString
    {
        /// <summary>
        /// Keys are always lowercase because every write goes through the indexer.
        /// </summary>
        protected Dictionary<string, string> strArr = new Dictionary<string, string>();   //语言键值对
        /// <summary>
        /// Keyed by the pack's Type attribute, with exact case, and holding the full file path.
        /// </summary>
        protected Dictionary<string, string> langTypeList = new Dictionary<string, string>();   //语言名称及对应的文件路径

        /// <summary>
        /// An empty string means no pack is loaded; both ClearKeys and LoadLanguage reset it.
        /// </summary>
        private string langType = ""; //语言类型名称

        public string LangType
        {
            get { return langType; }
            set { langType = value; }
        }

        //通过文本标识符获取文本
        public string this[string key]
        {
            get
            {
                // "Title" and "title" hit the same entry; a missing key returns the caller's
                // original string, so "Save" comes back as "Save", not "save".
                string str = key.ToLower();
                if (strArr.Keys.Contains(str)) return strArr[str];
                else return key;
            }
            set
            {
                // Adds a new entry or overwrites the existing one, so setting a key twice keeps
                // the last value.
                string str = key.ToLower();
                if (strArr.Keys.Contains(str)) strArr[str] = value;
                else strArr.Add(str, value);
            }
        }

        public string[] Keys
        {
            get
            {
                // Returns a lowercase snapshot array, and later changes to the table do not alter
                // it.
                return strArr.Keys.ToArray();
            }
        }

        /// <summary>
        /// 初始化语言包列表
        /// </summary>
        /// <param name="path"></param>
        public virtual void Init(string path)
        {
            //清空语言包列表
            langTypeList.Clear();
            //如果路径不存在，则返回
            if (!Directory.Exists(path)) return;
            //遍历文件夹并加载语言包清单
            foreach (string fileName in Directory.GetFiles(path))
            {
                // Each file is tried on its own, so one malformed XML file does not stop the scan
                // of the rest.
                try
                {
                    // The comparison is case-sensitive, so a file named with ".XML" is not
                    // scanned.
                    if (Path.GetExtension(fileName) == ".xml")   //如果是XML文件
                    {
                        // Only a LanguagePack element directly under the root is found; without it
                        // the file is skipped.
                        XElement xmlRoot = XDocument.Load(fileName).Root.Element("LanguagePack");
                        if(xmlRoot != null)
                        {
                            string strLangType = xmlRoot.Attribute("Type").Value;
                            // Add throws on a repeated Type, and the empty catch swallows it, so
                            // the first file scanned with a given Type is kept and the later one
                            // is skipped.
                            if(strLangType != null) langTypeList.Add(strLangType, fileName);
                        }
                    }
                }
                catch
                {
                    //留空
                }
            }
        }

        /// <summary>
        /// 获取所有语言清单
        /// </summary>
        /// <returns></returns>
        public string[] GetLangTypes()
        {
            // Returns null, not an empty array, when no packs were found, so callers must check
            // for null.
            if (langTypeList.Count <= 0) return null;
            return langTypeList.Keys.ToArray();
        }

        /// <summary>
        /// 获取语言类型对应的语言包文件
        /// </summary>
        /// <param name="strLangType"></param>
        /// <returns></returns>
        public string GetLangTypeFilePath(string strLangType)
        {
            if (langTypeList.Count > 0 && !string.IsNullOrEmpty(strLangType))
            {
                // The lookup is exact-case; an unknown or empty type gives null.
                if (langTypeList.Keys.Contains(strLangType)) return langTypeList[strLangType];
            }
            return null;
        }

        /// <summary>
        /// 清空键值对及类型名称
        /// </summary>
        public void ClearKeys()
        {
            strArr.Clear();
            LangType = "";
        }

        //指定属性的DisplayName显示文本
        public bool SetPropertyDisplayName(object obj, string prop, string displayName)
        {
            // Returns false if the property name (matched case-sensitively) is absent, if the
            // private field is not found on this runtime's attribute type, or if anything throws.
            try
            {
                //获取属性元数据描述信息
                Type t = typeof(DisplayNameAttribute);
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
                if (pdc.Find(prop, false) == null) return false;
                FieldInfo fi = t.GetField("_displayName", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi == null) return false;
                //rem新值
                AttributeCollection ac = pdc[prop].Attributes;
                // ac[t] gives the attribute instance the descriptor reports for this property, and
                // the private field of that object is overwritten in place.
                fi.SetValue(ac[t], displayName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        //指定属性的Category显示文本
        public bool SetPropertyCategoryName(object obj, string prop, string categoryName)
        {
            try
            {
                Type t = typeof(CategoryAttribute);
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
                if (pdc.Find(prop, false) == null) return false;
                // Same steps as for DisplayName, but writing CategoryAttribute's private category
                // field.
                FieldInfo fi = t.GetField("categoryValue", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi == null) return false;
                AttributeCollection ac = pdc[prop].Attributes;
                fi.SetValue(ac[t], categoryName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        //指定属性的Description显示文本
        public bool SetPropertyDescriptionName(object obj, string prop, string descriptionName)
        {
            try
            {
                Type t = typeof(DescriptionAttribute);
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
                if (pdc.Find(prop, false) == null) return false;
                // Same steps again for DescriptionAttribute's private description field.
                FieldInfo fi = t.GetField("description", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi == null) return false;
                AttributeCollection ac = pdc[prop].Attributes;
                fi.SetValue(ac[t], descriptionName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        //设置属性的描述
        public bool SetPropertyAttribute(object obj, string prop, string name, string category, string description)
        {
            // The three attributes are set in order, so if a later field lookup fails, it returns
            // false while the earlier changes remain applied.
            try
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
                if (pdc.Find(prop, false) == null) return false;
                //DisplayName
                Type t = typeof(DisplayNameAttribute);
                FieldInfo fi = t.GetField("_displayName", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi == null) return false;
                AttributeCollection ac = pdc[prop].Attributes;
                fi.SetValue(ac[t], name);
                //Category
                t = typeof(CategoryAttribute);
                fi = t.GetField("categoryValue", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi == null) return false;
                ac = pdc[prop].Attributes;
                fi.SetValue(ac[t], category);
                //Description
                t = typeof(DescriptionAttribute);
                fi = t.GetField("description", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi == null) return false;
                ac = pdc[prop].Attributes;
                fi.SetValue(ac[t], description);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 语言包加载
        /// </summary>
        /// <param name="langPack">文件路径</param>
        /// <returns>成功或失败</returns>
        public virtual bool LoadLanguage(string langPack)
        {
            string path = langPack;
            try
            {
                // The table is cleared before reading, so a failed load leaves no trace of the
                // previous pack, only any items read before the error.
                strArr.Clear();
                LangType = "";
                // An empty or null path counts as success with an empty table, so the indexer then
                // returns every key unchanged.
                if (string.IsNullOrEmpty(langPack)) return true;

                XElement xmlRoot = XDocument.Load(path).Root.Element("LanguagePack");
                if (xmlRoot == null) return false;
                // A missing Type attribute throws here and the load returns false.
                LangType = xmlRoot.Attribute("Type").Value;
                foreach (XElement node in xmlRoot.Elements("Item"))
                {
                    // An Item lacking Name or Text throws and fails the whole load, while items
                    // already read stay in the table.
                    string strName = node.Attribute("Name").Value;
                    string strText = node.Attribute("Text").Value;
                    // Empty names are skipped; a later Item whose name differs only in case
                    // overwrites the earlier one.
                    if (!string.IsNullOrEmpty(strName)) this[strName.ToLower()] = strText;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 语言包保存
        /// </summary>
        /// <param name="langPack">文件路径</param>
        /// <returns>成功或失败</returns>
        public virtual bool StoreLanguage(string langPack)
        {
            string path = langPack;
            try
            {
                //new一个对象
                XDocument doc = new XDocument();
                XElement xmlRoot = new XElement("Root");
                XElement xmlNode = new XElement("LanguagePack");
                // Writes the current langType, which is an empty string if no pack was loaded.
                xmlNode.Add(new XAttribute("Type",langType));
                foreach (string key in strArr.Keys)
                {
                    XElement xNode = new XElement("Item");
                    xNode.Add(new XAttribute("Name", key));
                    xNode.Add(new XAttribute("Text", strArr[key]));
                    xmlNode.Add(xNode);
                }
                xmlRoot.Add(xmlNode);
                doc.Add(xmlRoot);
                using (new MemoryStream())
                {
                    // Save overwrites any existing file at the path; a bad path or denied access
                    // ends in the catch and returns false.
                    doc.Save(path);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
