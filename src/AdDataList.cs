/*
 * Object model for an XML ad list read with XmlSerializer. The root holds repeated AdData
 * elements, each with its name and flags as attributes and its own repeated AdItem children.
 * Because the lists use XmlElement, items sit directly under their parent with no wrapping
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class AdDataList {
	
	[XmlElement("AdData")]
	public List<AdData> AdData { get; set; }
	
}

public class AdData {
	
	[XmlAttribute("Index")]
	public int Index { get; set; }
	
	[XmlAttribute("Name")]
	public string Name { get; set; }

	[XmlAttribute("IsTriangle")]
	public bool IsTriangle { get; set; }

	[XmlAttribute("IsBanner")]
	public bool IsBanner { get; set; }

	[XmlAttribute("IsFull")]
	public bool IsFull { get; set; }

	[XmlElement("AdItem")]
	public List<AdItem> AdItem { get; set; }
}

public class AdItem {

	[XmlAttribute("Index")]
	public int Index { get; set; }

	[XmlAttribute("Name")]
	public string Name { get; set; }

	[XmlAttribute("Image")]
	public string Image { get; set; }

	[XmlAttribute("Link")]
	public string Link { get; set; }

	[XmlAttribute("WP")]
	public string WP { get; set; }
}
