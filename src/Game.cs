/*
 * Tracks one game's score and status over a GameField, with an optional deadline measured on
 * Environment.TickCount. Turn swaps two cells and undoes the swap if no group forms. Otherwise it
 * scores and removes groups repeatedly until none remain, then sets NoTurns when GetHint finds no
 * move. TimeUp is set only by CheckTime, which Turn calls first and callers may also poll.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Jewles
{
  internal sealed class Game
  {
    public readonly GameField Field;
    private readonly int _begin;

    public int Points { get; private set; } = 0;

    /// <summary>
    /// -1 marks an untimed game, and only the timed constructor changes it.
    /// </summary>
    private readonly int _end = -1;

    public bool HasTimeLimit => _end != -1;

    public TimeSpan RemainingTime
    {
      get
      {
        // Goes negative once the deadline has passed, and is zero for untimed games.
        return _end == -1 ? TimeSpan.Zero : TimeSpan.FromMilliseconds(_end - Environment.TickCount);
      }
    }

    public enum Statuses : byte
    {
      Playing = 1,
      TimeUp,
      NoTurns
    }

    public Statuses Status { get; private set; } = Statuses.Playing;

    public Game(GameField gf)
    {
      Field = gf;
    }

    public Game(GameField gf, TimeSpan time)
    {
      Field = gf;
      _begin = Environment.TickCount;
      _end = _begin + (int) time.TotalMilliseconds;
    }

    public void CheckTime()
    {
      if (HasTimeLimit && _end < Environment.TickCount)
        Status = Statuses.TimeUp;
    }

    public bool Turn(Point from, Point to)
    {
      CheckTime();
      if (Status != Statuses.Playing)
        return false;

      Field.Switch(from, to);
      var groups = new List<GemGroup>(Field.FindGroups());

      if (groups.Count == 0)
      {
        Field.Switch(from, to); // Switch back
        return false;
      }

      // Removing groups lets gems fall and new ones arrive, which can form further groups, so
      // scoring repeats until the board is stable.
      do
      {
        Points += GetPoints(groups.ToArray());
        Field.RemoveGroups(groups.ToArray());
        groups = new List<GemGroup>(Field.FindGroups());
      } while (groups.Count > 0);

      if (Field.GetHint().IsEmpty)
        Status = Statuses.NoTurns;

      return true;
    }

    private int GetPoints(GemGroup[] groups)
    {
      var mp = new Dictionary<Point, int>();
      foreach (var g in groups)
      {
        foreach (var p in g.Group)
        {
          if (!mp.ContainsKey(p))
            mp.Add(p, 1);
          else
            mp[p]++;
        }
      }

      // Each cell counts once per group that holds it, so a row of four yields two overlapping
      // triples and scores 1+2+2+1 = 6.
      return mp.Sum(kvp => kvp.Value);
    }
  }
}
