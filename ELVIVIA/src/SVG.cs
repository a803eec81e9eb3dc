using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Sharp3D.Math.Core;
using System.Diagnostics;


namespace ELVIVIA
{
	public class SVG
	{
		public static ArrayList ParsePathData(string svgPath)
		{
			// Break string into commands and data
			Regex findCommands = new Regex(@"(?<cmd>[A-Za-z])(?<num>[^A-Za-z]*)");
			Regex findNumbers = new Regex(@"(-?\d+\.?\d*)");
			MatchCollection mc = findCommands.Matches(svgPath);
			ArrayList points = new ArrayList();
			Vector2D pcur = new Vector2D();
			foreach (Match m in mc)
			{
				string cmd = m.Groups["cmd"].ToString();
				string nums = m.Groups["num"].ToString();
				MatchCollection mm = findNumbers.Matches(nums);
				Debug.Assert(cmd.Length == 1, "Illegal SVG Command Found (only single char commands)");
				int count = mm.Count;
				double[] values = new double[count];
				int index = 0;
				foreach(Match mt in mm)
				{
					values[index++] = double.Parse(mt.ToString(), CultureInfo.InvariantCulture);
				}
				// A command followed by more numbers repeats, as SVG allows (after a moveto, as a line).
				int k = 0;
				do
				{
					Vector2D pa = pcur;
					pcur = new Vector2D(0,0);
					switch(cmd)
					{
						case "M":
						case "m":
							/* abs/relative moveto (0-left, 1-down)
							*/
							pcur.X = values[k];
							pcur.Y = values[k + 1];
							if (cmd == "m")
							{
								pcur.X += pa.X;
								pcur.Y += pa.Y;
							}
							points.Add(pcur);
							break;
						case "L":
						case "l":
							/* abs/relative line
							 */
							pcur.X = values[k];
							pcur.Y = values[k + 1];
							if (cmd == "l")
							{
								pcur.X += pa.X;
								pcur.Y += pa.Y;
							}
							points.Add(pcur);
							break;
						case "H":
						case "h":
							/* abs/relative horizontal line
							 */
							pcur.X = values[k];
							pcur.Y = pa.Y;
							if (cmd == "h")
							{
								pcur.X += pa.X;
							}
							points.Add(pcur);
							break;
						case "V":
						case "v":
							/* abs/relative vertical line
							 */
							pcur.X = pa.X;
							pcur.Y = values[k];
							if (cmd == "v")
							{
								pcur.Y += pa.Y;
							}
							points.Add(pcur);
							break;
						case "Z":
						case "z":
							/* close path, connect back to the starting point
							 * ignore since we assume beginning point === end point
							 * shouldn't be in our gestures, only at end
							 */
							break;
						default:
							// (and uppercase S, T)
							Debug.Assert(false, string.Format("Unrecognized SVG Path Command: {0}", cmd));
							break;
					} //switch
					k += (cmd == "H" || cmd == "h" || cmd == "V" || cmd == "v") ? 1 : 2;
				} while (k < count);
			}
			return points;
		}
	}
}
