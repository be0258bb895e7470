using System;

namespace Nostalgia
{
	/// <summary>
	/// A cell position on the map grid: x grows to the right and y upward. It is a value type used
	/// as a dictionary and set key, so two points with the same x and y are equal.
	/// </summary>
	[Serializable]
	public struct Point2 : IEquatable<Point2>
	{
		public int x;
		public int y;

		public static Point2 zero {
			get {
				return new Point2 (0, 0);
			}
		}

		public Point2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// True when the point lies in the rectangle whose lower left is (x, y). The right and top
		/// edges are outside, so (0, 0, width, height) holds exactly the cells of a map.
		/// </summary>
		public bool IsInsideRect(int x, int y, int width, int height)
		{
			return x <= this.x && this.x < x + width && y <= this.y && this.y < y + height;
		}

		public static Point2 operator +(Point2 a, Point2 b)
		{
			return new Point2 (a.x + b.x, a.y + b.y);
		}

		public static Point2 operator -(Point2 a, Point2 b)
		{
			return new Point2 (a.x - b.x, a.y - b.y);
		}

		public static Point2 operator -(Point2 a)
		{
			return new Point2 (-a.x, -a.y);
		}

		public static bool operator ==(Point2 a, Point2 b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(Point2 a, Point2 b)
		{
			return !(a == b);
		}

		public bool Equals(Point2 other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Point2 && this == (Point2)obj;
		}

		public override int GetHashCode()
		{
			return x * 73856093 ^ y * 19349663;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}
}
