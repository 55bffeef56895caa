/*
 * Loads attribute definitions from an XML TextAsset into the static attributeData list. Every
 * Attribute element under an Attributes element becomes one entry, numbered by its position, with
 * a localized name and integer base, min and max values.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Collections.Generic;


public class BelviriaAttribute : BelviriaStat {

  public static XDocument attXMLData;
  
  public static List<BelviriaAttribute> attributeData = new List<BelviriaAttribute>();
  
  public const int ATK  = 0;
  public const int HP   = 1;
  public const int MP   = 2;
  public const int DEF  = 3;
  public const int CRIT = 4;
  
  public static void Init(TextAsset attData)
  {
    attXMLData = XDocument.Parse(attData.text);
    // The list is never cleared, so a second Init appends another full set numbered from 0 again.
    int idx = 0;
		foreach (XElement rootNode in attXMLData.Descendants("Attributes")) {
			foreach (XElement attNode in rootNode.Descendants("Attribute")) {
				BelviriaAttribute att = new BelviriaAttribute(idx);
        att.name = HinolanguageMgr.GetText(attNode.Attribute("name").Value);
        att.desc = attNode.Attribute("desc").Value;
        att.baseValue = int.Parse(attNode.Attribute("base").Value);
        att.minValue = int.Parse(attNode.Attribute("min").Value);
        att.maxValue = int.Parse(attNode.Attribute("max").Value);
        
        attributeData.Add(att);
        idx++;
      }
    }
  }

  public BelviriaAttribute(int att):base(att){
  }
}
