/*
 * Reads one version entry from an XML element. The inner text of its Version and Text children
 * fills the read-only properties, and other children are ignored.
 */
using System;
using System.Xml;

namespace Syromex.LiveUpdate
{
	public class UpdateVersionItem
	{
		private string version;

		private string text;

		public string Version
		{
			get
			{
				return version;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
		}

		/// <summary>
		/// A missing child leaves its property null; when a child repeats, the last one wins.
		/// </summary>
		public void ParseNode(XmlNode node)
		{
			foreach (XmlNode childNode in node.ChildNodes)
			{
				string name = childNode.Name;
				if (name != null)
				{
					if (!(name == "Version"))
					{
						if (name == "Text")
						{
							text = childNode.InnerText;
						}
					}
					else
					{
						version = childNode.InnerText;
					}
				}
			}
		}
	}
}
