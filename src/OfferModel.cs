/*
 * Defines the XML shape of the offer configuration for XmlSerializer: a root with an OfferFirst
 * list of FirstItem entries and an OfferLimit list of LimitItem entries. Each item carries a
 * Platform attribute, a key, a name, a store product id and a time window; limit items add a bonus
 * percent, price text and a buy count.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Xml;

public class OfferConfig
{
    [XmlElement("OfferFirst")]
    public OfferFirst OfferFirst { get; set; }

    [XmlElement("OfferLimit")]
    public OfferLimit OfferLimit { get; set; }
}

public class OfferFirst
{
    [XmlElement("FirstItem")]
    public List<FirstItem> FirstItem { get; set; }
}

public class FirstItem
{
    [XmlAttribute("Platform")]
    public string Platform { get; set; }

    [XmlElement("Key")]
    public string Key { get; set; }

    [XmlElement("Name")]
    public string Name { get; set; }

    [XmlElement("ProductID")]
    public string ProductID { get; set; }

    /// <summary>
    /// BeginTime and EndTime are serialized through these string wrappers as yyyy-MM-dd HH:mm:ss;
    /// on read, DateTime.Parse uses the current culture and throws on malformed text, which fails
    /// the deserialization.
    /// </summary>
    [XmlElement("BeginTime")]
    public string S_BeginTime { get { return this.BeginTime.ToString("yyyy-MM-dd HH:mm:ss"); } set { this.BeginTime = DateTime.Parse(value); } }

    [XmlIgnore]
    public DateTime BeginTime { get; set; }

    [XmlElement("EndTime")]
    public string S_EndTime { get { return this.EndTime.ToString("yyyy-MM-dd HH:mm:ss"); } set { this.EndTime = DateTime.Parse(value); } }

    [XmlIgnore]
    public DateTime EndTime { get; set; }
}

public class OfferLimit
{
    [XmlElement("LimitItem")]
    public List<LimitItem> LimitItem { get; set; }
}

public class LimitItem
{
    [XmlAttribute("Platform")]
    public string Platform { get; set; }

    [XmlElement("Key")]
    public string Key { get; set; }

    [XmlElement("Name")]
    public string Name { get; set; }

    [XmlElement("ProductID")]
    public string ProductID { get; set; }

    [XmlElement("BeginTime")]
    public string S_BeginTime { get { return this.BeginTime.ToString("yyyy-MM-dd HH:mm:ss"); } set { this.BeginTime = DateTime.Parse(value); } }

    [XmlIgnore]
    public DateTime BeginTime { get; set; }

    [XmlElement("EndTime")]
    public string S_EndTime { get { return this.EndTime.ToString("yyyy-MM-dd HH:mm:ss"); } set { this.EndTime = DateTime.Parse(value); } }

    [XmlIgnore]
    public DateTime EndTime { get; set; }

    /// <summary>
    /// A whole-number percent, for example 20 for twenty percent.
    /// </summary>
    [XmlElement("BonusPercent")]
    public int BonusPercent { get; set; }

    [XmlElement("OnlyPrice")]
    public string OnlyPrice { get; set; }

    [XmlElement("BuyCount")]
    public int BuyCount { get; set; }
}
