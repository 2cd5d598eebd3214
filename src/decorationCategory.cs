/*
 * A named list of strings that serialises to an element called by name, with one item child per
 * string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class decorationCategory : List<string> {
	public string name;

	public XmlNode toXml(XmlDocument x) {
		XmlNode y = x.CreateNode("element", name, "");

		foreach (string str in this) {
			XmlNode newnode = x.CreateElement("element","item","");
			newnode.InnerText = str;
			y.AppendChild(newnode);
		}

		return y;
	}
}
