/*
 * Builds a strumming pattern from XML data. It copies the id and metrum, then turns each timing
 * line of six space-separated numbers into a double array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

namespace Torvotor.Guitar {
	public class Strumming {

		private  int id;
		private  int metrum;
		private List<double[]> stringTiming;

		public Strumming(StrummingXmlData data)
		{
			this.id = data.id;
			this.metrum = data.metrum;
			this.stringTiming = new List<double[]>();
			char [] delimiterChars = { ' ' };
			List<string> tmpList = data.stringTiming;
			
			foreach(string tmp in tmpList) 
			{
				string[] words = tmp.Split(delimiterChars);
				
				// A line must split into exactly six fields, so "0 0.1 0.2 0.3 0.4 0.5" is kept,
				// while doubled spaces produce empty fields and the line is logged and dropped. A
				// field that fails to parse is logged and stays 0, and its row is still kept.
				if (words.Length == 6)
				{
					double[] timeStringArray = new double[6];
					for (int i = 0; i < 6; i++)
					{
						if (!double.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out timeStringArray[i]))
						{
							Debug.LogError("Error in parsing xmlData (stringTiming)");
						}
					}
					
					stringTiming.Add(timeStringArray);
				}
				else
				{
					Debug.LogError("Error in parsing xmlData (stringTiming wrong number of elements)");
				}
			}
		}

		public int ID
		{
			get { return id; }
		}

		public int Metrum
		{
			get { return metrum; }
		}

		public List<double[]> StringTiming
		{
			get { return this.stringTiming; }
		}
	}
}
