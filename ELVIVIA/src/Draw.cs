/*
 * Draws an X from two diagonals centered on p; size 9 gives half-arms of 4 pixels.
 */
using System.Drawing;

namespace ELVIVIA
{
	public class Draw
	{
		public static void DrawX(Graphics g, Pen pen, Point p, int size)
		{
			int size2 = size/2;
			g.DrawLine(pen, p.X-size2, p.Y-size2, p.X+size2, p.Y+size2);
			g.DrawLine(pen, p.X+size2, p.Y-size2, p.X-size2, p.Y+size2);
		}
	}
}
