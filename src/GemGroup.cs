/*
 * Holds three board positions as one group, in the order given.
 */
using System.Drawing;

namespace Jewles
{
  internal sealed class GemGroup
  {
    public readonly Point[] Group;

    public GemGroup(Point a, Point b, Point c)
    {
      Group = new[] { a, b, c };
    }
  }
}
