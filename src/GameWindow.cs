/*
 * A WinForms window that draws the game on a panel. A top 64-pixel strip shows each column's next
 * gem, and the 8x8 board sits below it in 64-pixel cells. A first click selects a cell, and a
 * second click on an orthogonal neighbour calls Game.Turn. Space shows a hint, and a timer
 * refreshes the labels, redrawing when the status changes. Draw paints directly through
 * CreateGraphics and is called from the paint, shown, invalidate and input handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Jewles
{
  internal class GameWindow : Form
  {
    private readonly Game _g;
    private readonly Brush[] _brushes;
    private static readonly SolidBrush _selectionColor = new SolidBrush(Color.FromArgb(200, 0, 0, 0));

    private bool _selection = false;
    private Point _p = Point.Empty;
    private Turn _hint;

    private System.ComponentModel.IContainer components = null;
    private Panel canvas;
    private Label scoreLbl;
    private Label timeLbl;
    private Timer timeRefresher;

    public GameWindow(Game g)
    {
      _g = g;
      InitializeComponent();

      // 8 cells of 64 pixels make 512, plus 64 for the peek strip.
      var canvasSize = new Size(512, 512 + 64);
      ClientSize = new Size(canvasSize.Width, canvasSize.Height + canvas.Location.Y);
      canvas.Size = canvasSize;
      // Indexed by a gem's byte value, so this order must match the Gems enum, with index 0 for
      // None.
      _brushes = new Brush[]
      {
        new SolidBrush(Color.Black),
        new SolidBrush(Color.Red),
        new SolidBrush(Color.LimeGreen),
        new SolidBrush(Color.Blue),
        new SolidBrush(Color.Silver),
        new SolidBrush(Color.Yellow),
        new SolidBrush(Color.BlueViolet)
      };

      SetLabels();
    }

    protected override void OnInvalidated(InvalidateEventArgs e)
    {
      Draw();

      base.OnInvalidated(e);
    }

    protected override void OnShown(EventArgs e)
    {
      Draw();

      base.OnShown(e);
    }

    private void Draw()
    {
      SetLabels();

      var g = canvas.CreateGraphics();
      g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

      g.Clear(Color.White);

      if (_g.Status == Game.Statuses.Playing)
      {
        for (var x = 0; x < 8; x++)
        {
          g.FillRectangle(GetBrush(_g.Field.Peek(x)), x * 64, 0, 64, 64);

          g.FillRectangle(new SolidBrush(Color.FromArgb(15, 255, 255, 255)), 0, 0, 512, 64);

          for (var y = 0; y < 8; y++)
          {
            g.FillRectangle(GetBrush(_g.Field[x, y]), x * 64, (y + 1) * 64, 64, 64);
          }
        }

        if (_selection)
          g.FillRectangle(_selectionColor, _p .X * 64, (_p.Y + 1) * 64, 64, 64);
        

        if (!_hint.IsEmpty)
        {
          var pen = new Pen(new SolidBrush(Color.Black), 2);

          // A size of 63 keeps the 2-pixel outline inside the cell.
          g.DrawRectangle(pen, _hint.From.X * 64, (_hint.From.Y + 1) * 64, 63, 63);
          g.DrawRectangle(pen, _hint.To.X * 64, (_hint.To.Y + 1) * 64, 63, 63);
        }
      }
      else
      {
        var big = new Font(FontFamily.GenericSansSerif, 26, FontStyle.Bold);
        var small = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Italic);

        var s = g.MeasureString("Game Over!", big);
        g.DrawString("Game Over!", big, new SolidBrush(Color.Black), canvas.Width / 2 - (int) s.Width / 2, canvas.Height / 2 - (int) s.Height / 2);

        if (_g.Status == Game.Statuses.NoTurns)
        {
          var size = g.MeasureString("No turns left to play!", small);
          g.DrawString("No turns left to play!", small, new SolidBrush(Color.Black), canvas.Width / 2 - (int) size.Width / 2, canvas.Height / 2 - (int) size.Height / 2 + s.Height - 10);
        }
        else
        {
          var size = g.MeasureString("Time is up!", small);
          g.DrawString("Time is up!", small, new SolidBrush(Color.Black), canvas.Width / 2 - (int) size.Width / 2, canvas.Height / 2 - (int) size.Height / 2 + s.Height - 10);

        }
      }
    }

    private Brush GetBrush(GameField.Gems g)
    {
      return _brushes[(byte) g];
    }
    
    private void canvas_MouseClick(object sender, MouseEventArgs e)
    {
      _hint = new Turn();

      // A right click or a click in the peek strip clears the selection.
      if (e.Button != MouseButtons.Left || e.Y <= 64)
      {
        _selection = false;
        Draw();
        return;
      }

      // For example, a click at (130, 200) maps to cell (2, 2).
      var cur = new Point(e.Location.X / 64, (e.Location.Y - 64) / 64);

      if (_selection && !cur.Equals(_p))
      {
        var dx = Math.Abs(cur.X - _p.X);
        var dy = Math.Abs(cur.Y - _p.Y);

        // Accepts exactly one step horizontally or vertically and rejects diagonals such as dx=1,
        // dy=1. The selection clears after any second click, valid or not. Re-clicking the
        // selected cell falls to the else branch and keeps it selected.
        if(dx == 1 != (dy == 1) && dx <= 1 && dy <= 1)
          _g.Turn(_p, cur);
        _selection = false;
      }
      else
      {
        _selection = true;
        _p = cur;
      }
      Draw();
    }

    private void SetLabels()
    {
      scoreLbl.Text = $"Score:{Environment.NewLine} {_g.Points}";
      if (!_g.HasTimeLimit)
        timeLbl.Text = $"Remaining time:{Environment.NewLine} No time limit!";
      else if (_g.RemainingTime.ToString("g").StartsWith("-"))
        timeLbl.Text = $"Remaining time:{Environment.NewLine} Time is up!";
      else
        timeLbl.Text = $"Remaining time:{Environment.NewLine} {_g.RemainingTime.ToString(@"mm\:ss")}";

      scoreLbl.Location = new Point(10, scoreLbl.Location.Y);
      // Right-aligns the time label 10 pixels from the window edge.
      timeLbl.Location = new Point(ClientSize.Width - timeLbl.Width - 10, timeLbl.Location.Y);
    }

    private void GameWindow_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == ' ')
      {
        _hint = _g.Field.GetHint();
        Draw();
      }
    }

    private void canvas_Paint(object sender, PaintEventArgs e)
    {
      Draw();
    }

    private void timeRefresher_Tick(object sender, EventArgs e)
    {
      var sts = _g.Status;
      _g.CheckTime();
      SetLabels();
      // Labels update every tick, but a redraw happens only when CheckTime changed the status, for
      // example to show Game Over.
      if(_g.Status != sts)
        Draw();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.canvas = new System.Windows.Forms.Panel();
      this.scoreLbl = new System.Windows.Forms.Label();
      this.timeLbl = new System.Windows.Forms.Label();
      this.timeRefresher = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // canvas
      // 
      this.canvas.Location = new System.Drawing.Point(0, 53);
      this.canvas.Name = "canvas";
      this.canvas.Size = new System.Drawing.Size(200, 100);
      this.canvas.TabIndex = 0;
      this.canvas.Paint += new System.Windows.Forms.PaintEventHandler(this.canvas_Paint);
      this.canvas.MouseClick += new System.Windows.Forms.MouseEventHandler(this.canvas_MouseClick);
      // 
      // scoreLbl
      // 
      this.scoreLbl.AutoSize = true;
      this.scoreLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.scoreLbl.Location = new System.Drawing.Point(8, 9);
      this.scoreLbl.Name = "scoreLbl";
      this.scoreLbl.Size = new System.Drawing.Size(53, 32);
      this.scoreLbl.TabIndex = 1;
      this.scoreLbl.Text = "Score:\r\n 0";
      // 
      // timeLbl
      // 
      this.timeLbl.AutoSize = true;
      this.timeLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.timeLbl.Location = new System.Drawing.Point(86, 9);
      this.timeLbl.Name = "timeLbl";
      this.timeLbl.Size = new System.Drawing.Size(119, 32);
      this.timeLbl.TabIndex = 2;
      this.timeLbl.Text = "Time remaining:\r\n No time limit!";
      // 
      // timeRefresher
      // 
      this.timeRefresher.Enabled = true;
      this.timeRefresher.Tick += new System.EventHandler(this.timeRefresher_Tick);
      // 
      // GameWindow
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(284, 261);
      this.Controls.Add(this.timeLbl);
      this.Controls.Add(this.scoreLbl);
      this.Controls.Add(this.canvas);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "GameWindow";
      this.Text = "Jewls!";
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.GameWindow_KeyPress);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
