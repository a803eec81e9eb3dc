/*
 * Converts Sharp3D vectors to GDI+ Points; the int casts truncate toward zero, so (2.7, -1.5)
 * becomes (2, -1).
 */
using System.Drawing;
using Sharp3D.Math.Core;

namespace ELVIVIA
{
	public class Sharp3D
	{
		public static Point Vector2DToPoint(Vector2D v)
		{
			return new Point((int)v.X, (int)v.Y);
		}

		public static Point Vector2FToPoint(Vector2F v)
		{
			return new Point((int)v.X, (int)v.Y);
		}
	}
}
