/*
 * Reads typed attribute values from an XML node, returning the given default when the node or
 * attribute is missing or when the value does not parse.
 */
using System;
using System.Xml;
using UnityEngine;

public class XmlUtils {
	public static int GetIntAttr(XmlNode node, string attr, int def) {
		if (node == null) {
			return def;
		}

		if (node.Attributes[attr] != null) {
			String val = node.Attributes[attr].Value;

			int intVal;
			if (Int32.TryParse(val, out intVal)) {
				return intVal;
			}
		}

		return def;
	}

	public static bool GetBoolAttr(XmlNode node, string attr, bool def) {
		if (node == null) {
			return def;
		}

		if (node.Attributes[attr] != null) {
			String val = node.Attributes[attr].Value;

			// Only the exact lowercase strings count, so "True" or "1" give the default.
			if (val == "true") {
				return true;
			} else if (val == "false") {
				return false;
			}
			return def;
		}

		return def;
	}

	public static string GetXmlAttr(XmlNode node, string attr, string def) {
		if (node == null) {
			return def;
		}

		if (node.Attributes[attr] != null) {
			return node.Attributes[attr].Value;
		} else {
			return def;
		}
	}
}
