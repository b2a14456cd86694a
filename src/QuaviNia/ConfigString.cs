/*
 * Holds named strings in a dictionary and reads or writes them as a ConfigString element whose
 * Item children carry Name and Text attributes. A missing key reads as the empty string.
 */
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace QuaviNia
{
	public class ConfigString
	{
		private Dictionary<string, string> strArr = new Dictionary<string, string>();

		public string this[string key]
		{
			get
			{
				if (strArr.Keys.Contains(key))
					return strArr[key];
				else
					return "";
			}

			set
			{
				if (strArr.Keys.Contains(key))
					strArr[key] = value;
				else
					strArr.Add(key, value);
			}
		}

		public string[] Keys { get { return strArr.Keys.ToArray(); } }

		public virtual void UpdateLanguage(bool bRedraw) { }

		public virtual bool Load(XElement xParent)
		{
			try{
				strArr.Clear();

				var xOps = xParent.Element("ConfigString");
				if (xOps == null) return false;

				var xChs = xOps.Elements("Item");

				// Load clears the dictionary first. An Item lacking either attribute throws inside
				// the try, so the items read before it are kept and Load still returns true.
				foreach(var xChild in xChs)
					this[xChild.Attribute("Name").Value] = xChild.Attribute("Text").Value;

			}catch{}

			return true;
		}

		public virtual bool Store(XElement xParent)
		{
			try{
				XElement xOps = new XElement("ConfigString");

				foreach (var key in strArr.Keys)
				{
					XElement xChild = new XElement("Item");

					xChild.Add(new XAttribute("Name", key));
					xChild.Add(new XAttribute("Text", strArr[key]));

					xOps.Add(xChild);
				}

				// Each Store appends another ConfigString element, and Load reads only the first
				// one under a parent.
				xParent.Add(xOps);
			}catch{}

			return true;
		}
	}
}
