/*
 * Defines one character attribute and a static list of them built from XML. Init creates one
 * BelviriaStat for each Status element under any Stats element, numbers the ids from 0 in document
 * order, and sets base 1, min 1 and max 99. The eight integer constants name indices in that same
 * numbering.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;

	public class BelviriaStat {
		
		public	const	int STR	= 0;
		public	const	int AGI	= 1;
		public	const	int VIT	= 2;
		public	const	int CON	= 3;
		public	const	int WIS	= 4;
		public  const   int LUK = 5;
		public  const   int BODY = 6;
		public  const   int MIND = 7;
		
		public static	XDocument	statXMLData;
		
		public int id;
		public string name;
		public string desc;
		
		/// <summary>
		/// These bonus layers are summed on top of baseValue by GetModifiedValue, and all of them
		/// start at zero.
		/// </summary>
		public	int	buffValue = 0;
		public	int	eqValue = 0;
		public	int	titleValue = 0;
		public	int	comboValue = 0;
		
		public	int	minValue;
		public	int	maxValue;
		
		public	int	baseValue = 1;
		
		public static List<BelviriaStat> statData = new List<BelviriaStat>();
		
		public static void Init(TextAsset _statData) {
			
			// Initialization data
			statXMLData = XDocument.Parse(_statData.text);
			
			// The counter is shared across all Stats nodes, so ids keep rising instead of
			// restarting at each node.
			int count = 0;
			IEnumerable<XElement> statsNodes = statXMLData.Descendants("Stats");
			
			foreach (XElement node in statsNodes) {
				IEnumerable<XElement> statusNodes = node.Descendants("Status");
				
				foreach (XElement statusNode in statusNodes) {
					BelviriaStat curStat = new BelviriaStat(count);
					curStat.name = statusNode.Attribute("name").Value;
					curStat.desc = statusNode.Attribute("desc").Value;
					curStat.baseValue = 1;
					
					curStat.minValue = 1;
					curStat.maxValue = 99;											
					
					statData.Add (curStat);
					count++;
				}
			}
		}
		

		public BelviriaStat(int stID) {
			id = stID;
		}
		
		public int GetModifiedValue() {
			// Base 1 with buff 2 and equipment 5 gives 8, and the sum is returned as it is.
			return (baseValue + buffValue + eqValue + titleValue + comboValue);
		}
		
	}
