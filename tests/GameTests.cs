/*
 * xUnit tests for Game and GameField. Boards are written as text lines to a temporary file and
 * loaded through the GameField file constructor. The tests then check scoring and refill after a
 * swap, refused swaps, hints, the end-of-game and time-limit statuses, and the error messages for
 * malformed files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Jewles.Tests
{
  public class GameTests
  {
    // The board's rows from the top, then the next gems of each column.
    private static readonly string[] ValidFile =
    {
      "12345612", "34561234", "56123456", "12345612", "34561234", "66123456", "62345612", "46561234",
      "531", "111", "111", "111", "111", "111", "111", "111"
    };

    /// <summary>
    /// Each call writes to a new temporary file, so every test gets its own independent field.
    /// </summary>
    private static GameField Load(params string[] lines)
    {
      var path = Path.GetTempFileName();
      File.WriteAllLines(path, lines);
      return new GameField(path);
    }

    // The next gem of each column, then the board's rows, as digits.
    private static string[] Rows(GameField f)
    {
      // Adding the gem value to '0' gives its digit, so gem 3 becomes '3'.
      var peek = new string(Enumerable.Range(0, 8).Select(x => (char) ('0' + (int) f.Peek(x))).ToArray());
      var rows = Enumerable.Range(0, 8).Select(y => new string(Enumerable.Range(0, 8).Select(x => (char) ('0' + (int) f[x, y])).ToArray()));
      return new[] { peek }.Concat(rows).ToArray();
    }

    [Fact]
    public void TurnRemovesScoresAndRefillsWithCascade()
    {
      var game = new Game(Load(
        "12345612", "34561234", "56623456", "12345612", "34561234", "66123456", "62345612", "36561234",
        "6245", "1234", "2345", "1234", "1234", "1234", "1234", "1234"));

      // Swapping the two bottom-left gems puts three 6s in a line down column 0, so the turn is
      // accepted; the test expects 6 points in total after the refill.
      Assert.True(game.Turn(new Point(0, 7), new Point(1, 7)));

      Assert.Equal(6, game.Points);
      Assert.Equal(new[]
      {
        "62311111",
        "51245612", "42361234", "24523456", "12345612", "34561234", "56123456", "12345612", "33561234"
      }, Rows(game.Field));
    }

    [Fact]
    public void SwapWithoutGroupIsRefused()
    {
      var game = new Game(Load(ValidFile));
      var before = Rows(game.Field);

      // This swap forms no line of three, so the turn is refused and the points and board stay as
      // they were.
      Assert.False(game.Turn(new Point(3, 0), new Point(4, 0)));

      Assert.Equal(0, game.Points);
      Assert.Equal(before, Rows(game.Field));
    }

    [Fact]
    public void HintFindsGroupAtTheSwappedGem()
    {
      var game = new Game(Load(
        "32122545", "54315336", "21136454", "41464511", "62653245", "54314623", "22511462", "52426523",
        "123", "456", "123", "456", "123", "456", "123", "456"));

      var hint = game.Field.GetHint();

      Assert.False(hint.IsEmpty);
      Assert.True(game.Turn(hint.From, hint.To));
    }

    [Fact]
    public void TurnThatLeavesNoTurnEndsTheGame()
    {
      var game = new Game(Load(ValidFile));

      // The turn itself succeeds, but afterwards the board has no move left, so the status changes
      // to NoTurns.
      Assert.True(game.Turn(new Point(0, 7), new Point(1, 7)));

      Assert.Equal(Game.Statuses.NoTurns, game.Status);
    }

    [Fact]
    public void TimeLimitRunsOut()
    {
      var limited = new Game(new GameField(), TimeSpan.FromMilliseconds(50));
      var unlimited = new Game(limited.Field);
      // Sleeping 100 ms lets the 50 ms limit run out; both games share one field, but only the
      // limited one has a clock.
      Thread.Sleep(100);

      var hint = limited.Field.GetHint();
      Assert.False(limited.Turn(hint.From, hint.To));
      Assert.Equal(0, limited.Points);

      // The tests expect Status to change only when CheckTime is called, so the turn above was
      // refused before the status became TimeUp.
      limited.CheckTime();
      unlimited.CheckTime();

      Assert.Equal(Game.Statuses.TimeUp, limited.Status);
      Assert.False(unlimited.HasTimeLimit);
      Assert.Equal(Game.Statuses.Playing, unlimited.Status);
    }

    [Fact]
    public void RandomFieldHasNoGroupAndAHint()
    {
      var field = new GameField();

      // A fresh random field must start with no ready-made groups and at least one possible move.
      Assert.Empty(field.FindGroups());
      Assert.False(field.GetHint().IsEmpty);
    }

    [Theory]
    [InlineData(15, null, "Invalid number of lines!")]
    [InlineData(3, "1234561", "Invalid number of columns!")]
    [InlineData(3, "12345617", "Numbers must be in range from 1 to 6!")]
    [InlineData(10, "101", "Numbers must be in range from 1 to 6!")]
    [InlineData(10, "1111", "All columns must have the same number of gems!")]
    public void BadFieldFileIsRefused(int line, string replacement, string message)
    {
      var lines = ValidFile.ToList();
      if (replacement == null)
        lines.RemoveAt(line);
      else
        lines[line] = replacement;

      var ex = Assert.Throws<FileLoadException>(() => Load(lines.ToArray()));

      Assert.Equal(message, ex.Message);
    }
  }
}
