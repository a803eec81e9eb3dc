/*
 * Tests the helper classes without the form: SVG path parsing, geometry, trial generation, XML
 * loading, target layouts, the cursor, and the filters and logistic curve. Some tests depend on
 * timing through Thread.Sleep. CreateTest reads files from Shift Config.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using ELVIVIA;
using Sharp3D.Math.Core;
using Xunit;

namespace Squish.Tests
{
	public class ToolkitTests
	{
		[Fact]
		public void SvgPathGivesItsPoints()
		{
			// Numbers that follow a command repeat it; a comma as the decimal separator reads them the same.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// The de-DE culture uses a comma as its decimal separator, so reading 1.5 correctly
			// shows that parsing ignores the culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			ArrayList points;
			try { points = SVG.ParsePathData("M10 20 l5 5 5 5 H40 v-10 m-5 0 L1.5 2 3 4 V8 h2 Z"); }
			finally { Thread.CurrentThread.CurrentCulture = culture; }
			// Trace: M10 20 gives (10,20). The relative l5 5 gives (15,25), and its repeat gives
			// (20,30). H40 gives (40,30), v-10 gives (40,20) and m-5 0 gives (35,20). L gives
			// (1.5,2), then (3,4). V8 gives (3,8) and h2 gives (5,8). Z adds no point.
			Assert.Equal(new[] { "10,20", "15,25", "20,30", "40,30", "40,20", "35,20", "1.5,2", "3,4", "3,8", "5,8" },
				points.Cast<Vector2D>().Select(p => p.X + "," + p.Y));
		}

		[Fact]
		public void GeometryDistances()
		{
			RectangleF box = new RectangleF(10, 10, 10, 10);
			Vector2F closest;
			// The box spans 10 to 20 on both axes, so (25,15) is 5 to the right of the edge, at
			// (20,15).
			Assert.Equal(5, Geometry.Distance(new Vector2F(25, 15), box, out closest), 3);
			Assert.Equal(new Vector2F(20, 15), closest);
			// (5,5) lies beyond the corner (10,10), so the distance is √(5²+5²).
			Assert.Equal((float)System.Math.Sqrt(50), Geometry.Distance(new Vector2F(5, 5), box, out closest), 3);
			Assert.Equal(new Vector2F(10, 10), closest);
			Assert.Equal(5, Geometry.Distance(new Vector2F(25, 19), box, out closest), 3); // nearest the last corner
			Assert.Equal(new Vector2F(20, 19), closest);

			// (15,5) lies past the end (10,0) of the segment from (0,0), so the nearest point is
			// that end, at √50.
			Assert.Equal((float)System.Math.Sqrt(50), Geometry.DistanceToPoint(new Vector2F(0, 0), new Vector2F(10, 0), new Vector2F(15, 5), out closest), 3);
			Assert.Equal(new Vector2F(10, 0), closest);

			Vector2F p1, p2;
			float overlap;
			// There is a gap of 10 between x = 10 and x = 20, and no overlap.
			Assert.Equal(10, Geometry.Distance(new RectangleF(0, 0, 10, 10), new RectangleF(20, 0, 10, 10), out p1, out p2, out overlap), 3);
			Assert.Equal(0, overlap);
			// The boxes share the square from 5 to 10, which is 25 units: a quarter of the first
			// box's 100.
			Assert.Equal(0, Geometry.Distance(new RectangleF(0, 0, 10, 10), new RectangleF(5, 5, 10, 20), out p1, out p2, out overlap), 3);
			Assert.Equal(0.25f, overlap, 3);
		}

		[Fact]
		public void CircleRectangleIntersect()
		{
			// The box spans 3 to 13 on both axes.
			Rectangle box = new Rectangle(3, 3, 10, 10);
			// The corner (3,3) is √18 ≈ 4.24 from the centre, which is inside radius 5 but not
			// radius 4.
			Assert.True(Geometry.CircleRectangleIntersect(new Vector2F(0, 0), 5, box)); // corner inside the circle
			Assert.False(Geometry.CircleRectangleIntersect(new Vector2F(0, 0), 4, box));
			// The top edge at y = 3 is 3 from (8,0), which is less than radius 4.
			Assert.True(Geometry.CircleRectangleIntersect(new Vector2F(8, 0), 4, box)); // an edge crosses it
			Assert.True(Geometry.CircleRectangleIntersect(new Vector2F(8, 8), 1, box)); // inside the box
			// (30,8) is 17 from the right edge at x = 13.
			Assert.False(Geometry.CircleRectangleIntersect(new Vector2F(30, 8), 4, box));
		}

		[Fact]
		public void GenerateTrialsSquaresParamsAndShuffles()
		{
			// Each row and each column of a Latin square must hold n distinct values.
			foreach (int[,] square in new[] { GenerateTrials.LatinSquare1, GenerateTrials.LatinSquare2, GenerateTrials.LatinSquare3, GenerateTrials.LatinSquare4 })
			{
				int n = square.GetLength(0);
				for (int i = 0; i < n; i++)
				{
					Assert.Equal(n, Enumerable.Range(0, n).Select(j => square[i, j]).Distinct().Count());
					Assert.Equal(n, Enumerable.Range(0, n).Select(j => square[j, i]).Distinct().Count());
				}
			}

			StringWriter text = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(text);
			writer.WriteStartElement("Trial");
			GenerateTrials.WriteParam(writer, "Size", GenerateTrials.ToString(new Size(48, 24)));
			GenerateTrials.WriteParam(writer, "TargetSizeNum", 3);
			GenerateTrials.WriteParam(writer, "Start", GenerateTrials.ToString(new Point(1, 2)) + ";" + GenerateTrials.ToString(new Vector2D(3, 4)));
			writer.WriteEndElement();
			// WriteParam writes one element per name with its value in a param attribute. The
			// values are comma-separated pairs, and several of them are joined by semicolons.
			Assert.Equal("<Trial><Size param=\"48,24\" /><TargetSizeNum param=\"3\" /><Start param=\"1,2;3,4\" /></Trial>", text.ToString());

			int[] order = Enumerable.Range(0, 20).ToArray();
			GenerateTrials.Shuffle(order);
			// A shuffle that happens to keep all 20 in order would fail here, but the chance is 1
			// in 20!.
			Assert.NotEqual(Enumerable.Range(0, 20), order);
			Assert.Equal(Enumerable.Range(0, 20), order.OrderBy(i => i));
			ArrayList list = new ArrayList(Enumerable.Range(0, 20).ToArray());
			GenerateTrials.Shuffle(list);
			// For the ArrayList overload, only the permutation is checked.
			Assert.Equal(Enumerable.Range(0, 20), list.Cast<int>().OrderBy(i => i));
		}

		[Fact]
		public void XmlReaderLoadsAFileOrGivesNull()
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, "<Trials><Entry><A param=\"1\"/></Entry></Trials>");
			XmlDocument doc = new MyXMLReader().GetXMLDoc(path);
			Assert.Equal("1", doc.SelectSingleNode("/Trials/Entry/A/@param").Value);
			// A malformed file and a missing file both give null instead of throwing.
			File.WriteAllText(path, "<Trials>");
			Assert.Null(new MyXMLReader().GetXMLDoc(path));
			Assert.Null(new MyXMLReader().GetXMLDoc(path + ".missing"));
		}

		// The target and its start button, opposite the direction of movement, both on screen.
		[Fact]
		public void CreateKeepsTheTargetAndItsStartOnScreen()
		{
			TargetCollection targets = new TargetCollection();
			Vector2F[] directions = { new Vector2F(0, -1), new Vector2F(0, 1), new Vector2F(1, 0), new Vector2F(-1, 0),
				new Vector2F(-1, -1), new Vector2F(1, -1), new Vector2F(-1, 1), new Vector2F(1, 1) };
			string[] names = { "N", "S", "E", "W", "NW", "NE", "SW", "SE" };
			for (int i = 0; i < names.Length; i++)
			{
				Vector2F distance = directions[i];
				// Each direction is scaled to length 120; a diagonal becomes about (±84.85,
				// ±84.85).
				distance.Normalize();
				distance *= 120;
				targets.Create(new Vector2F(12, 12), distance, names[i]);
				Vector2F target = targets.GetTargetByName("T").CenterF;
				// The start button sits one distance vector back from the target, on the opposite
				// side to the movement.
				Vector2F start = target - distance;
				// Both points must keep a 32 px margin inside the 240 by 320 screen.
				Assert.InRange(target.X, 32, 240 - 32);
				Assert.InRange(start.X, 32, 240 - 32);
				Assert.InRange(target.Y, 32, 320 - 32);
				Assert.InRange(start.Y, 32, 320 - 32);
			}
		}

		[Fact]
		public void TargetCollectionLayouts()
		{
			TargetCollection targets = new TargetCollection();
			// No layout has been created yet, so no T exists.
			Assert.Null(targets.GetTargetByName("T"));
			targets.Create1(new Vector2F(20, 20));
			Assert.Equal("T", targets.Single().Name);
			Assert.True(new Rectangle(0, 0, 240, 320).Contains(targets.Single().Rectangle));

			for (int size = 20; size < 60; size += 2) // seeded by the clock, so a new draw each time
			{
				// Each draw gives nine targets, and exactly one of them is T. The 16 ms sleep lets
				// the clock-based seed change between draws.
				targets.Create2(new Vector2D(size, size));
				Assert.Equal(9, targets.Count());
				Assert.Single(targets, t => t.Name == "T");
				Thread.Sleep(16);
			}

			targets.CreateGrid();
			Assert.Equal(12, targets.Count());

			ColoredTarget[] given = { new ColoredTarget(), new ColoredTarget() };
			targets.Create(given);
			// Create takes the given targets in the same order.
			Assert.Equal(given, targets.Targets);

			targets.CreateTest("Shift Config/");
			Assert.Equal(12, targets.Count());
			Assert.IsType<ImageTarget>(targets.Last());

			// A 3 by 3 grid of 10 by 10 targets, spaced 2 apart from (50,60). The middle one is at
			// 50+10+2 and 60+10+2, which is (62,72), and is named T. The others are named by
			// column and row, starting at 1,1.
			targets.Targets = TargetCollection.CreateGrid(new Vector2D(10, 10), new Vector2D(3, 3), new Vector2D(2, 2), new Vector2D(50, 60));
			Target middle = targets.GetTargetByName("T");
			Assert.Equal(new Point(62, 72), middle.Location);
			Assert.Equal("1,1", targets.First().Name);
			Assert.True(targets.Remove("T"));
			Assert.Null(targets.GetTargetByName("T"));
			Assert.True(targets.Remove(targets.GetTargetByName("3,3")));
			// A second removal of the same name finds nothing and returns false.
			Assert.False(targets.Remove("3,3"));
			// Nine minus the two removed leaves seven.
			Assert.Equal(7, targets.Count());
			Assert.NotNull(targets.GetTargetByName("1,2"));
			targets.ClearTargets();
			Assert.Null(targets.GetTargetByName("1,2"));
		}

		[Fact]
		public void CursorTakesItsBitmapSizeEachTimeItIsShown()
		{
			Cursor cursor = new Cursor();
			cursor.Size = new Size(20, 20);
			cursor.UseBitmap = true; // no cursor2.png here: a blank bitmap of the size set
			cursor.UseBitmap = false;
			// Without the bitmap, the size reverts to 9 by 9 whatever was set.
			Assert.Equal(new Size(9, 9), cursor.Size);
			cursor.UseBitmap = true;
			Assert.Equal(new Size(20, 20), cursor.Size);
			// The rectangle is centred on the origin, so half the size lies to each side.
			Assert.Equal(new Rectangle(-10, -10, 20, 20), cursor.Rectangle);
		}

		[Fact]
		public void FiltersSmoothAndCurve()
		{
			LowPassFilter low = new LowPassFilter(1.0);
			// The first sample passes through unchanged.
			Assert.Equal(0, low.Apply(0.0));
			Thread.Sleep(20);
			// After 20 ms, the output moves only part of the way from 0 toward 10.
			Assert.InRange(low.Apply(10.0), 1e-6, 9.99);
			low.Clear();
			// Clear resets the filter, so the next sample passes through again.
			Assert.Equal(5, low.Apply(5.0));

			// The dynamic filter follows a fast move more closely than a slow one.
			LowPassDynamicFilter slow = new LowPassDynamicFilter(1, 40, 10, 100);
			LowPassDynamicFilter fast = new LowPassDynamicFilter(1, 40, 10, 100);
			Assert.Equal(0, slow.Apply(0.0));
			Assert.Equal(0, fast.Apply(0.0));
			Thread.Sleep(20);
			double slowPart = slow.Apply(1.0) / 1.0;
			double fastPart = fast.Apply(100.0) / 100.0;
			Assert.InRange(slowPart, 1e-6, 0.999);
			// Both filters are equal, so only the size of the step (100 against 1) makes the fast
			// one follow a larger part of it.
			Assert.True(fastPart > slowPart);
			slow.On = false;
			// With On false, the filter passes its input through.
			Assert.Equal(7, slow.Apply(7.0));

			// The speed is per time: the same move measured over a longer time is slower.
			LowPassDynamicFilter quick = new LowPassDynamicFilter(1, 40, 10, 100);
			LowPassDynamicFilter late = new LowPassDynamicFilter(1, 40, 10, 100);
			quick.Apply(0.0);
			late.Apply(0.0);
			Thread.Sleep(10);
			quick.Apply(10.0);
			Thread.Sleep(50);
			late.Apply(10.0);
			// The same 10-unit move, measured after 10 ms instead of 60 ms, gives a higher
			// velocity.
			Assert.True(quick.Velocity > late.Velocity);

			LogisticFunction curve = new LogisticFunction();
			Assert.Equal(0.5, curve.Compute(0), 6);
			Assert.Equal(1, curve.Compute(50), 6);
			curve.N = 4;
			curve.Tau = 3;
			// At 0, the default curve gives 0.5, and with N = 4 and Tau = 3 it gives 0.2.
			Assert.Equal(0.2, curve.Compute(0), 6);
		}
	}
}
