/*
 * Grid cell for path finding that holds coordinates, open and closed flags, a parent link and a
 * cost; equality and hashing use only X and Y, while sorting compares Cost.
 */
using System;

namespace Bricklike
{
	public class PathNode : IComparable<PathNode>
	{
		public int X;
		public int Y;
		/// <summary>
		/// Starts at int.MaxValue so unreached nodes sort last.
		/// </summary>
		public int Cost = int.MaxValue;
		public bool OnClosed;
		public bool OnOpen;
		public PathNode Parent;
		public PathNode(int x,int y)
		{
			X = x;
			Y = y;
		}
		public override bool Equals (object obj)
		{
            return obj is PathNode && ((PathNode)obj).X == X && ((PathNode)obj).Y == Y;
		}
        public bool Equals(PathNode node)
        {
            return node.X == X && node.Y == Y;
        }
		public override int GetHashCode ()
		{
			return X.GetHashCode() + Y.GetHashCode();
		}
		public int GoalDistance(int GoalX,int GoalY)
		{
			return Math.Abs(GoalX - X) + Math.Abs(GoalY - Y);
		}
		public int CompareTo (PathNode other)
		{
			return Cost.CompareTo(other.Cost);
		}
	}
}
