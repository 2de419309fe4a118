/*
 * Shows a fixed, topmost, screen-centred tool window with a bold caption, a message text and a
 * button that closes it, all drawn over a panel that paints its own linear gradient. The form's
 * public properties only forward to the two labels and to the nested panel's colour accessors.
 * Each panel setter invalidates the panel, so a change takes effect on the next repaint. At paint
 * time the panel's flags decide colour order, gradient direction and blend shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MessageDialogs
{
    internal class MessageBoxForm : Form
    {
        private System.ComponentModel.Container components;
        private MessageBoxForm.GradientPanel gradientPanel;
        private Button okButton;
        private Label captionLabel;
        private Label textLabel;

        /// <summary>
        /// Snag_Caption and MessageBoxCaption both read and write the same caption label, so
        /// setting one changes what the other returns; the text properties pair up the same way.
        /// </summary>
        public string Snag_Caption
        {
            get { return captionLabel.Text; }
            set { captionLabel.Text = value; }
        }

        public string MessageBoxCaption
        {
            get { return captionLabel.Text; }
            set { captionLabel.Text = value; }
        }

        public string Snag_Text
        {
            get { return textLabel.Text; }
            set { textLabel.Text = value; }
        }

        public string MessageBoxText
        {
            get { return textLabel.Text; }
            set { textLabel.Text = value; }
        }

        /// <summary>
        /// Both begin-colour and both end-colour properties call the panel's setters, which
        /// invalidate it, so the gradient repaints with the new colour without any further call.
        /// </summary>
        public Color Gradient_Begin
        {
            get { return gradientPanel.GetStartColor(); }
            set { gradientPanel.SetStartColor(value); }
        }

        public Color MessageBoxGradientBegin
        {
            get { return gradientPanel.GetStartColor(); }
            set { gradientPanel.SetStartColor(value); }
        }

        public Color MessageBoxGradientEnd
        {
            get { return gradientPanel.GetEndColor(); }
            set { gradientPanel.SetEndColor(value); }
        }

        public Color Gradient_End
        {
            get { return gradientPanel.GetEndColor(); }
            set { gradientPanel.SetEndColor(value); }
        }

        public MessageBoxForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The container is disposed only during explicit disposal and only when it exists;
        /// base.Dispose then handles the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended on both the panel and the form while children are added and sized,
        /// then resumed without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.gradientPanel = new MessageBoxForm.GradientPanel();
            this.textLabel = new Label();
            this.captionLabel = new Label();
            this.okButton = new Button();
            this.gradientPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel
            // 
            this.gradientPanel.SetStartColor(Color.White);
            this.gradientPanel.Controls.Add(this.textLabel);
            this.gradientPanel.Controls.Add(this.captionLabel);
            this.gradientPanel.Controls.Add(this.okButton);
            this.gradientPanel.SetActive(false);
            this.gradientPanel.SetGradientEnabled(true);
            this.gradientPanel.Dock = DockStyle.Fill;
            this.gradientPanel.SetEndColor(Color.FromArgb(157, 211, 252));
            this.gradientPanel.SetHorizontal(true);
            this.gradientPanel.SetFlat(true);
            this.gradientPanel.Location = new Point(0, 0);
            this.gradientPanel.Name = Resources2.ResourceLookup.GetString(14042);
            this.gradientPanel.SetBellShape(false);
            this.gradientPanel.Size = new Size(282, 154);
            this.gradientPanel.TabIndex = 0;
            // 
            // textLabel
            // 
            this.textLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textLabel.BackColor = Color.Transparent;
            this.textLabel.Location = new Point(8, 32);
            this.textLabel.Name = Resources2.ResourceLookup.GetString(14058);
            this.textLabel.Size = new Size(268, 88);
            this.textLabel.TabIndex = 2;
            this.textLabel.Text = Resources2.ResourceLookup.GetString(14074);
            // 
            // captionLabel
            // 
            this.captionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.captionLabel.BackColor = Color.Transparent;
            this.captionLabel.Font = new Font(Resources2.ResourceLookup.GetString(14240), 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.captionLabel.Location = new Point(0, 8);
            this.captionLabel.Name = Resources2.ResourceLookup.GetString(14284);
            this.captionLabel.Size = new Size(280, 16);
            this.captionLabel.TabIndex = 1;
            this.captionLabel.Text = Resources2.ResourceLookup.GetString(14300);
            this.captionLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.BackColor = SystemColors.Control;
            this.okButton.Location = new Point(200, 127);
            this.okButton.Name = Resources2.ResourceLookup.GetString(14346);
            this.okButton.Size = new Size(75, 20);
            this.okButton.TabIndex = 0;
            this.okButton.Text = Resources2.ResourceLookup.GetString(14364);
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // MessageBoxForm
            // 
            this.AutoScaleBaseSize = new Size(5, 13);
            this.ClientSize = new Size(282, 154);
            this.Controls.Add(this.gradientPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = Resources2.ResourceLookup.GetString(14372);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.gradientPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only closes the form; no DialogResult is assigned here.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Panel that fills its whole client area with a LinearGradientBrush built from two colours
        /// and four flags read in OnPaint.
        /// </summary>
        internal class GradientPanel : Panel
        {
            private Color startColor;
            private Color endColor;
            private bool horizontal;
            private bool flat;
            private bool active;
            private bool gradientEnabled;
            private bool bellShape;

            public Color GetStartColor()
            {
                return startColor;
            }

            public void SetStartColor(Color value)
            {
                startColor = value;
                Invalidate();
            }

            public bool IsBellShape()
            {
                return bellShape;
            }

            public void SetBellShape(bool value)
            {
                bellShape = value;
                Invalidate();
            }

            public bool IsHorizontal()
            {
                return horizontal;
            }

            public void SetHorizontal(bool value)
            {
                horizontal = value;
                Invalidate();
            }

            public bool IsActive()
            {
                return active;
            }

            public void SetActive(bool value)
            {
                active = value;
                Invalidate();
            }

            public bool IsGradientEnabled()
            {
                return gradientEnabled;
            }

            public void SetGradientEnabled(bool value)
            {
                gradientEnabled = value;
                Invalidate();
            }

            public bool IsFlat()
            {
                return flat;
            }

            public void SetFlat(bool value)
            {
                flat = value;
                Invalidate();
            }

            public Color GetEndColor()
            {
                return endColor;
            }

            public void SetEndColor(Color value)
            {
                endColor = value;
                Invalidate();
            }

            /// <summary>
            /// ResizeRedraw repaints the whole panel on resize so the gradient stretches to the new
            /// size, and the double-buffering styles with UserPaint make OnPaint draw into a buffer
            /// to reduce flicker.
            /// </summary>
            public GradientPanel()
            {
                SetStyle(ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.ContainerControl, true);
                startColor = SystemColors.ActiveCaption;
                endColor = SystemColors.Control;
                horizontal = true;
                flat = true;
                active = false;
                bellShape = false;
                gradientEnabled = true;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Color fromColor = startColor;
                Color toColor = endColor;
                LinearGradientMode mode = horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;

                // When flat is false the colours are swapped, so the gradient runs from end colour
                // to start colour.
                if (!flat)
                {
                    fromColor = endColor;
                    toColor = startColor;
                }

                // Active overrides the horizontal flag: for example, active true with
                // gradientEnabled false gives BackwardDiagonal whether horizontal is true or
                // false.
                if (active)
                {
                    mode = gradientEnabled ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal;
                }

                // LinearGradientBrush throws on an empty rectangle, so a panel with zero or
                // negative width or height paints nothing.
                if (Width <= 0 || Height <= 0)
                    return;

                Rectangle rect = new Rectangle(0, 0, Width, Height);
                using (LinearGradientBrush brush = new LinearGradientBrush(rect, fromColor, toColor, mode))
                {
                    // A sigma bell with focus 0.7 puts the end colour at 70 percent of the way
                    // across and blends back towards the start colour at both edges.
                    if (bellShape)
                        brush.SetSigmaBellShape(0.7f);
                    e.Graphics.FillRectangle(brush, rect);
                }
            }
        }
    }
}
