/*
 * Keeps an 8x8 grid of gems indexed [x, y], with y growing downward, and a GemFactory that
 * supplies the next gem for each column. The board is filled either at random, rerolled until it
 * has no group and at least one move, or from a text file. FindGroups finds runs of three.
 * RemoveGroups blanks them and calls Gravity, which shifts gems down and refills from the factory.
 * GetHint and SimulateTurn try swaps on the live grid and undo them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Jewles
{
  internal sealed class GameField
  {
    public enum Gems : byte
    {
      None,
      Red,
      Green,
      Blue,
      White,
      Yellow,
      Violet
    }

    /// <summary>
    /// Has two modes, chosen by whether _r is set. A loaded table makes each column cycle through
    /// its own row of gems. Random mode keeps one pending gem per column, returning it and rolling
    /// a replacement. Peek shows what GetGem will return next without advancing.
    /// </summary>
    private sealed class GemFactory
    {
      private readonly Random _r;
      private readonly Gems[,] _cols;
      private readonly int[] _colIndexes;

      public GemFactory(Gems[,] g)
      {
        _cols = g;
        _colIndexes = new int[g.GetLength(0)];
      }

      public GemFactory()
      {
        _r = new Random();
        _cols = new Gems[8, 1];
        for (var i = 0; i < 8; i++)
          _cols[i, 0] = (Gems) (_r.Next(6) + 1);
      }

      public Gems GetGem(int c)
      {
        if (_r == null)
        {
          var gem1 = _cols[c, _colIndexes[c]];
          // Wraps to the start, so a column with three queued gems returns indexes 0, 1, 2, 0 and
          // so on.
          _colIndexes[c] = (_colIndexes[c] + 1) % _cols.GetLength(1);
          return gem1;
        }

        var gem = _cols[c, 0];
        _cols[c, 0] = (Gems) (_r.Next(6) + 1);
        return gem;
      }

      public Gems Peek(int c)
      {
        return _r == null ? _cols[c, _colIndexes[c]] : _cols[c, 0];
      }
    }

    public readonly Size Size = new Size(8, 8);
    private readonly Gems[,] _field = new Gems[8, 8];
    private readonly GemFactory _gf;

    public Gems this[int x, int y] => _field[x, y];

    public GameField()
    {
      List<GemGroup> groups;

      Turn hint;
      do
      {
        _gf = new GemFactory();

        for (var x = 0; x < 8; x++)
          for (var y = 0; y < 8; y++)
            _field[x, y] = _gf.GetGem(x);
        groups = new List<GemGroup>(FindGroups());
        
        // Every cell in a found group is replaced by that column's next gem, and the search
        // repeats until no group is left.
        do
        {
          if (groups.Count > 0)
            foreach (var g in groups)
              foreach (var p in g.Group)
                _field[p.X, p.Y] = _gf.GetGem(p.X);
          groups.Clear();
          groups.AddRange(FindGroups());
        } while (groups.Count > 0);

        // With no possible move the whole board and factory are regenerated.
        hint = GetHint();
      } while (hint.IsEmpty);
    }

    public GameField(string file)
    {
      // Each line is reduced to its digits, and lines with no digits are dropped. The first 8
      // remaining lines are grid rows, with row i giving y = i and character j giving x = j. The
      // next 8 lines are the gem queues for columns 0 to 7.
      var lines = File.ReadAllLines(file).Select(itm => new string(itm.Where(char.IsDigit).ToArray())).Where(itm => !string.IsNullOrWhiteSpace(itm)).ToArray();
      if(lines.Length != 16)
        throw new FileLoadException("Invalid number of lines!");

      for (var i = 0; i < 8; i++)
      {
        if(lines[i].Length != 8)
          throw new FileLoadException("Invalid number of columns!");
        for (var j = 0; j < 8; j++)
        {
          if(!char.IsDigit(lines[i][j]))
            throw new FileLoadException($"'{lines[i][j]}' is not a valid digit!");

          var n = int.Parse(lines[i][j].ToString());

          if (n < 1 || n > 6)
            throw new FileLoadException("Numbers must be in range from 1 to 6!");

          _field[j, i] = (Gems) n;
        }
      }

      Gems[,] peekCols = null;

      for (var i = 0; i < 8; i++)
      {
        if (peekCols == null)
          peekCols = new Gems[8, lines[i + 8].Length];
        else if(peekCols.GetLength(1) != lines[i + 8].Length)
          throw new FileLoadException("All columns must have the same number of gems!");

        for (var j = 0; j < peekCols.GetLength(1); j++)
        {
          var c = lines[i + 8][j];
          if(!char.IsDigit(c))
            throw new FileLoadException($"'{c}' is not a valid digit!");

          var n = int.Parse(c.ToString());

          if (n < 1 || n > 6)
            throw new FileLoadException("Numbers must be in range from 1 to 6!");

          peekCols[i, j] = (Gems) n;
        }
      }

      _gf = new GemFactory(peekCols);
    }

    public void RemoveGroups(GemGroup[] groups)
    {
      foreach (var g in groups)
        foreach (var p in g.Group)
          _field[p.X, p.Y] = Gems.None;

      Gravity();
    }

    public void Switch(Point a, Point b)
    {
      Switch(a.X, a.Y, b.X, b.Y);
    }

    public GemGroup[] FindGroups()
    {
      var gl = new List<GemGroup>();

      for (var x = 0; x < 8; x++)
        for (var y = 0; y < 8; y++)
          gl.AddRange(CheckGroups(x, y));

      return gl.ToArray();
    }

    /// <summary>
    /// Only triples centred on (x, y) are reported, and the 1..6 bounds keep both neighbours on the
    /// grid. A run of four therefore appears as two overlapping groups from FindGroups.
    /// </summary>
    public GemGroup[] CheckGroups(int x, int y)
    {
      var gl = new List<GemGroup>();

      var g = _field[x, y];
      
      if (x > 0 && x < 7)
        if (_field[x - 1, y] == g && _field[x + 1, y] == g)
          gl.Add(new GemGroup(new Point(x - 1, y), new Point(x, y), new Point(x + 1, y)));

      if (y > 0 && y < 7)
        if (_field[x, y - 1] == g && _field[x, y + 1] == g)
          gl.Add(new GemGroup(new Point(x, y - 1), new Point(x, y), new Point(x, y + 1)));
      
      return gl.ToArray();
    }

    public Gems Peek(int c)
    {
      return _gf.Peek(c);
    }

    public Turn GetHint()
    {
      // Trying only the left and upper neighbour of each cell covers every adjacent pair once. The
      // first swap that forms a group is returned, otherwise new Turn(), which callers test with
      // IsEmpty.
      for (var x = 0; x < 8; x++)
      {
        for (var y = 0; y < 8; y++)
        {
          var t = new Turn();
          if (x > 0)
          {
            t = new Turn(new Point(x, y), new Point(x - 1, y));
            if (SimulateTurn(t))
              return t;
          }

          if (y > 0)
          {
            t = new Turn(new Point(x, y), new Point(x, y - 1));
            if (SimulateTurn(t))
              return t;
          }
        }
      }

      return new Turn();
    }
    private bool SimulateTurn(Turn t)
    {
      Switch(t.From, t.To);
      var has = FindGroups().Length > 0;

      Switch(t.From, t.To); // Switch back

      return has;
    }

    private void Switch(int xa, int ya, int xb, int yb)
    {
      var aa = _field[xa, ya];
      _field[xa, ya] = _field[xb, yb];
      _field[xb, yb] = aa;
    }

    /// <summary>
    /// Each empty cell is bubbled to row 0 by swapping upward, then filled from its column's
    /// factory. For example, with holes at y=5 and y=6, the first pass moves gems 0..4 down to 1..5
    /// and fills row 0. The second pass does the same for the hole at 6.
    /// </summary>
    private void Gravity()
    {
      for (var x = 0; x < 8; x++)
        for (var y = 0; y < 8; y++)
          if (_field[x, y] == Gems.None)
            for(var i = y; i >= 0; i--)
              if (i > 0)
                Switch(x, i, x, i - 1);
              else
                _field[x, i] = _gf.GetGem(x);
    }
  }
}
