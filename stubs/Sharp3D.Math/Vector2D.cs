// Stand-in for Sharp3D.Math.Core.Vector2D of the third-party Sharp3D.Math library (not served by
// NuGet), written from its callers in this program: a value type of two doubles.
namespace Sharp3D.Math.Core
{
	public struct Vector2D
	{
		public double X;
		public double Y;

		public Vector2D(double x, double y)
		{
			X = x;
			Y = y;
		}

		public static Vector2D operator +(Vector2D a, Vector2D b)
		{
			return new Vector2D(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2D operator -(Vector2D a, Vector2D b)
		{
			return new Vector2D(a.X - b.X, a.Y - b.Y);
		}

		public static Vector2D operator /(Vector2D v, double s)
		{
			return new Vector2D(v.X / s, v.Y / s);
		}

		public override string ToString()
		{
			return X + "," + Y;
		}
	}
}
