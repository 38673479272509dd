/*
 * A move between two board positions; it counts as empty when both positions are equal.
 */
using System.Drawing;

namespace Jewles
{
  internal struct Turn
  {
    public readonly Point From;
    public readonly Point To;

    public bool IsEmpty => From == To;

    public Turn(Point from, Point to)
    {
      From = from;
      To = to;
    }
  }
}
