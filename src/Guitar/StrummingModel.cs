/*
 * Builds timed strumming patterns. The constructor creates six pattern lists, fills them in order
 * from the XML definitions and then appends fixed entries to lists 3 and 4. Each XML-built entry
 * holds the gap since the previous note's start, an end time and the value from column 5, with
 * times in seconds at the current tempo. UpdateTempo recomputes those entries in place, and
 * GetStrummingPattern hands out the live list.
 */
namespace Torvotor.Guitar
{
    using UnityEngine;

	using System.Collections.Generic;

    public class StrummingModel
    {

        #region Members

        private List<Strumming> strummingSource = new List<Strumming>();
        public double tempo = 100;

		private List<List<double[]>> strummingPatterns;

		private StrummingContainer strummingContainer;

        /// <summary>
        /// Scratch values shared by CreateStrumming and RefreshStrumming; lastTime and last2Time
        /// are reset at the start of each pattern.
        /// </summary>
        private double tmpTime;
        private double tmp2Time;

        private double lastTime;
        private double last2Time;

        #endregion
        #region Private Methods

        public StrummingModel()
        {
            strummingPatterns = new List<List<double[]>>();
            // Only six lists exist, so the XML can hold at most six definitions before indexing
            // runs past the end.
            for (int i = 0; i < 6; i++)
            {
                strummingPatterns.Add(new List<double[]>());
            }

            LoadStrummingFromXml();

            // These fixed entries are never rescaled by tempo, and the list-4 entries hold five
            // numbers instead of three.
            strummingPatterns[3].Add(new double[] { 0.6, 1, 4 });
            strummingPatterns[3].Add(new double[] { 0.4, 1, 0 });
            strummingPatterns[3].Add(new double[] { 0, 1, 1 });
            strummingPatterns[3].Add(new double[] { 0, 1, 2 });
            strummingPatterns[3].Add(new double[] { 0.6, 1, 5 });
            strummingPatterns[3].Add(new double[] { 0.2, 1, 0 });
            strummingPatterns[3].Add(new double[] { 0, 1, 1 });
            strummingPatterns[3].Add(new double[] { 0, 1, 2 });

            strummingPatterns[4].Add(new double[] { 1, 1, 0, 264, 5 });
            strummingPatterns[4].Add(new double[] { 1, 1, 10, 264, 4 });
            strummingPatterns[4].Add(new double[] { 1, 1, 20, 264, 3 });
            strummingPatterns[4].Add(new double[] { 1, 1, 30, 264, 2 });
            strummingPatterns[4].Add(new double[] { 1, 1, 40, 264, 1 });
            strummingPatterns[4].Add(new double[] { 1, 1, 50, 264, 0 });
        }

        private double CalculateStartTime(double m, double b, double t, double metrum, double tempo)
        {
            // With 960 ticks per beat, dividing by 16·tempo equals multiplying by 60/tempo, one
            // beat's length in seconds. For example, measure 1, beat 2, tick 480 at metrum 4 and
            // tempo 100 gives 1440/1600 = 0.9 s.
            return (((m - 1) * metrum * 960 + (b - 1) * 960 + t) * (1 / (16.0 * tempo)));
        }

        private double CalculateEndTime(double t4, double tempo)
        {
            return t4 * (1 / (16.0 * tempo));
        }

		public List<double[]> GetStrummingPattern(int index)
		{
			return strummingPatterns[index];
		}
        public void UpdateTempo(int newTempo)
        {
            tempo = newTempo;
            RefreshStrumming();
        }

        private void RefreshStrumming()
        {
            int strummingIndex = 0;
            foreach (Strumming strumming in strummingSource)
            {
                lastTime = 0;
                last2Time = 0;
				for (int i = 0; i < strumming.StringTiming.Count; i++)
                {
					tmpTime = CalculateStartTime(strumming.StringTiming[i][0], strumming.StringTiming[i][1], strumming.StringTiming[i][2],
					                             strumming.Metrum, tempo);
					// Positive end ticks are converted to seconds; zero or negative values are
					// copied unchanged.
					if (strumming.StringTiming [i] [3] > 0)
                    {
						tmp2Time = CalculateEndTime(strumming.StringTiming[i][3], tempo);
                    }
                    else
                    {
						tmp2Time = strumming.StringTiming[i][3];
                    }
                    // Writes by position, so the entries must already exist from CreateStrumming
                    // in the same order as strummingSource.
                    strummingPatterns[strummingIndex][i][0] = tmpTime - lastTime;
                    strummingPatterns[strummingIndex][i][1] = tmp2Time;
                    strummingPatterns[strummingIndex][i][2] = strumming.StringTiming[i][5];
                    lastTime = tmpTime;
                    last2Time = tmp2Time;
                }
				// The closing entry times the gap to the start of measure 3 (2·4·960/1600 = 4.8 s
				// at metrum 4 and tempo 100) and overwrites the list's last element.
				tmpTime = CalculateStartTime(3, 1, 0,
                    strumming.Metrum, tempo);
                strummingPatterns[strummingIndex][strummingPatterns[strummingIndex].Count - 1][0] = tmpTime - lastTime;
                strummingPatterns[strummingIndex][strummingPatterns[strummingIndex].Count - 1][1] = tmpTime - last2Time;
                strummingPatterns[strummingIndex][strummingPatterns[strummingIndex].Count - 1][2] = -1;
                strummingIndex++;
            }

        }

        public void LoadStrummingFromXml()
        {
			strummingContainer = StrummingContainer.LoadStrummingFromXml();
			foreach (StrummingXmlData strummingXmlData in strummingContainer.strummingXmlDataArray)
			{
				Strumming strumming = new Strumming(strummingXmlData);
				strummingSource.Add(strumming);
			}

			// The deserialized container is needed only while loading.
			strummingContainer = null;
			CreateStrumming();
        }

        private void CreateStrumming()
        {

            int strummingIndex = 0;
            foreach (Strumming strumming in strummingSource)
            {
				lastTime = 0;
                last2Time = 0;
				for (int i = 0; i < strumming.StringTiming.Count; i++)
                {
					tmpTime = CalculateStartTime(strumming.StringTiming[i][0], strumming.StringTiming[i][1], strumming.StringTiming[i][2], 
					                             strumming.Metrum, tempo);
					if (strumming.StringTiming [i] [3] > 0)
                    {
						tmp2Time = CalculateEndTime(strumming.StringTiming[i][3], tempo);
                    }
                    else
                    {
						tmp2Time = strumming.StringTiming[i][3];
                    }

					// The assignments after the Add replace element 1 with the end time itself, so
					// each entry ends up holding the same values that RefreshStrumming writes.
					strummingPatterns[strummingIndex].Add(new double[] { tmpTime - lastTime, tmp2Time - last2Time, strumming.StringTiming[i][5] });
                    strummingPatterns[strummingIndex][i][0] = tmpTime - lastTime;
                    strummingPatterns[strummingIndex][i][1] = tmp2Time;
                    strummingPatterns[strummingIndex][i][2] = strumming.StringTiming[i][5];
                    lastTime = tmpTime;
                    last2Time = tmp2Time;
                }
			    tmpTime = CalculateStartTime(3, 1, 0, 
					strumming.Metrum, tempo);
                // Element 1 of the closing entry is measured from the last note's end time, and
                // element 2 is set to -1.
                strummingPatterns[strummingIndex].Add(new double[] { tmpTime - lastTime, tmpTime - last2Time, -1 });
                strummingIndex++;
            }


        }
        #endregion
    }

}
