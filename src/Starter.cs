/*
 * Start window where the player sets a time limit and picks a random field or one read from a
 * file. Both buttons lead to Play, which builds the Game and hides this form while the game window
 * is open.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Jewles
{
  internal class Starter : Form
  {
    private System.ComponentModel.IContainer components = null;
    private Button randomBtn;
    private Button fileBtn;
    private Label timeLbl;
    private NumericUpDown timeNum;
    private OpenFileDialog fieldDialog;

    public Starter()
    {
      InitializeComponent();
    }

    private void Play(GameField field)
    {
      // A value of 0 starts a game with no limit; any other value, for example 5, becomes a
      // five-minute limit.
      var game = timeNum.Value == 0 ? new Game(field) : new Game(field, TimeSpan.FromMinutes((double) timeNum.Value));

      // ShowDialog blocks until the game window closes, so the start window reappears only after
      // the game ends.
      Hide();
      using (var window = new GameWindow(game))
        window.ShowDialog();
      Show();
    }

    private void randomBtn_Click(object sender, EventArgs e)
    {
      Play(new GameField());
    }

    private void fileBtn_Click(object sender, EventArgs e)
    {
      if (fieldDialog.ShowDialog() != DialogResult.OK)
        return;

      GameField field;
      // Only a FileLoadException is caught; its message is shown, and no game starts.
      try
      {
        field = new GameField(fieldDialog.FileName);
      }
      catch (FileLoadException ex)
      {
        MessageBox.Show(ex.Message, "Jewls!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      Play(field);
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
      this.randomBtn = new System.Windows.Forms.Button();
      this.fileBtn = new System.Windows.Forms.Button();
      this.timeLbl = new System.Windows.Forms.Label();
      this.timeNum = new System.Windows.Forms.NumericUpDown();
      this.fieldDialog = new System.Windows.Forms.OpenFileDialog();
      ((System.ComponentModel.ISupportInitialize)(this.timeNum)).BeginInit();
      this.SuspendLayout();
      // 
      // timeLbl
      // 
      this.timeLbl.AutoSize = true;
      this.timeLbl.Location = new System.Drawing.Point(12, 14);
      this.timeLbl.Name = "timeLbl";
      this.timeLbl.Size = new System.Drawing.Size(170, 13);
      this.timeLbl.TabIndex = 0;
      this.timeLbl.Text = "Time limit in minutes (0 = none):";
      // 
      // timeNum
      // 
      this.timeNum.Location = new System.Drawing.Point(200, 12);
      this.timeNum.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
      this.timeNum.Name = "timeNum";
      this.timeNum.Size = new System.Drawing.Size(60, 20);
      this.timeNum.TabIndex = 1;
      // 
      // randomBtn
      // 
      this.randomBtn.Location = new System.Drawing.Point(12, 44);
      this.randomBtn.Name = "randomBtn";
      this.randomBtn.Size = new System.Drawing.Size(120, 30);
      this.randomBtn.TabIndex = 2;
      this.randomBtn.Text = "Random field";
      this.randomBtn.Click += new System.EventHandler(this.randomBtn_Click);
      // 
      // fileBtn
      // 
      this.fileBtn.Location = new System.Drawing.Point(140, 44);
      this.fileBtn.Name = "fileBtn";
      this.fileBtn.Size = new System.Drawing.Size(120, 30);
      this.fileBtn.TabIndex = 3;
      this.fileBtn.Text = "Field from file...";
      this.fileBtn.Click += new System.EventHandler(this.fileBtn_Click);
      // 
      // fieldDialog
      // 
      this.fieldDialog.Title = "Open field file";
      // 
      // Starter
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(272, 86);
      this.Controls.Add(this.fileBtn);
      this.Controls.Add(this.randomBtn);
      this.Controls.Add(this.timeNum);
      this.Controls.Add(this.timeLbl);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "Starter";
      this.Text = "Jewls!";
      ((System.ComponentModel.ISupportInitialize)(this.timeNum)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
