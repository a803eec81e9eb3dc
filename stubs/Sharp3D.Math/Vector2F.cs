// Stand-in for Sharp3D.Math.Core.Vector2F of the third-party Sharp3D.Math library (not served by
// NuGet), written from its callers in this program: a value type of two floats.
namespace Sharp3D.Math.Core
{
	/// <summary>
	/// Gives two floats componentwise sums, differences and scaling, a dot product and lengths;
	/// Normalize leaves a zero-length vector unchanged.
	/// </summary>
	public struct Vector2F
	{
		public float X;
		public float Y;

		public Vector2F(float x, float y)
		{
			X = x;
			Y = y;
		}

		public Vector2F(Vector2F v)
		{
			X = v.X;
			Y = v.Y;
		}

		public void Set(float x, float y)
		{
			X = x;
			Y = y;
		}

		public float GetLengthSquared()
		{
			return X * X + Y * Y;
		}

		public float GetLength()
		{
			return (float)System.Math.Sqrt(GetLengthSquared());
		}

		public void Normalize()
		{
			float length = GetLength();
			if (length > 0)
			{
				X /= length;
				Y /= length;
			}
		}

		public Vector2F Clone()
		{
			return new Vector2F(X, Y);
		}

		public static float DotProduct(Vector2F a, Vector2F b)
		{
			return a.X * b.X + a.Y * b.Y;
		}

		public static Vector2F operator +(Vector2F a, Vector2F b)
		{
			return new Vector2F(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2F operator -(Vector2F a, Vector2F b)
		{
			return new Vector2F(a.X - b.X, a.Y - b.Y);
		}

		public static Vector2F operator *(Vector2F v, float s)
		{
			return new Vector2F(v.X * s, v.Y * s);
		}

		public static Vector2F operator *(float s, Vector2F v)
		{
			return v * s;
		}

		public static Vector2F operator /(Vector2F v, float s)
		{
			return new Vector2F(v.X / s, v.Y / s);
		}

		public override string ToString()
		{
			return X + "," + Y;
		}
	}
}
