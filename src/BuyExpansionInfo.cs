/*
 * Maps the XML that an expansion's store data is read from with XmlSerializer. The
 * BuyExpansionInfo root holds the title, per-store identifiers and PayPal details as attributes.
 * Each repeated ad child element becomes a BuyExpansionInfoAd in the ads array, with its own
 * attributes.
 */
using System.Xml.Serialization;

public class BuyExpansionInfoAd {
    [ XmlAttribute( "graphic" ) ]
    public string graphic;
    [ XmlAttribute( "header" ) ]
    public string header;
    [ XmlAttribute( "text1" ) ]
    public string text1;	
    [ XmlAttribute( "text2" ) ]
    public string text2;
    [ XmlAttribute( "aspectratio" ) ]
    public float? aspectratio;
}

[XmlRoot("BuyExpansionInfo")]
public class BuyExpansionInfo {
    [XmlAttribute("title")]
    public string title;
    [XmlAttribute("railsPurchase")]
    public string railsPurchase;
    [XmlAttribute("iosSku")]
    public string iosSku;
    [XmlAttribute("macSku")]
    public string macSku;
    [XmlAttribute("androidSku")]
    public string androidSku;
    [XmlAttribute("paypalUrl")]
    public string paypalUrl;
	[XmlAttribute("steamAppId")]
	public string steamAppId;
	[XmlAttribute("steamUrl")]
	public string steamUrl;
    [XmlAttribute("paypalPrice")]
    public string paypalPrice;
    [XmlElement( "ad" )]
    public BuyExpansionInfoAd[] ads;
}
