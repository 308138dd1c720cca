// Stand-in for the commercial Telerik WinForms control suite (Telerik.WinControls.UI): strips,
// buttons, page view, group box, form, menu and desktop alert, built on Windows Forms with only
// the members this program uses.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.UI
{
    /// <summary>A tool strip: its elements are rows, stacked from the top.</summary>
    public class RadToolStrip : Control, ISupportInitialize
    {
        private readonly FlowLayoutPanel rows;

        public RadToolStrip()
        {
            rows = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            Controls.Add(rows);
            Items = new RadItemOwnerCollection(rows);
            rows.SizeChanged += (sender, e) => Height = rows.PreferredSize.Height;
        }

        public RadItemOwnerCollection Items { get; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Height = rows.PreferredSize.Height;
        }
    }

    /// <summary>One row of a tool strip, holding tool strip items side by side.</summary>
    public class RadToolStripElement : RadItem
    {
        public RadToolStripElement() : base(new FlowLayoutPanel
        {
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            WrapContents = false,
            Margin = new Padding(0)
        })
        {
        }
    }

    /// <summary>A band of a tool strip row, holding buttons and separators.</summary>
    public class RadToolStripItem : RadItem
    {
        public RadToolStripItem() : base(new FlowLayoutPanel
        {
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            WrapContents = false,
            BorderStyle = BorderStyle.FixedSingle,
            Margin = new Padding(2),
            Padding = new Padding(1)
        })
        {
        }

        /// <summary>The band caption is not shown.</summary>
        public override string Text { get; set; }
    }

    /// <summary>A push button in a strip.</summary>
    public class RadButtonElement : RadItem
    {
        public RadButtonElement() : base(new Button
        {
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            FlatStyle = FlatStyle.Flat,
            Margin = new Padding(1),
            Padding = new Padding(2, 1, 2, 1)
        })
        {
            ((Button)HostControl).FlatAppearance.BorderSize = 0;
        }
    }

    /// <summary>
    /// A toggle button that acts as a radio button: turning it on turns off the other radio
    /// elements of the same parent item.
    /// </summary>
    public class RadRadioButtonElement : RadItem
    {
        private ToggleState toggleState;

        public RadRadioButtonElement() : base(new RadioButton
        {
            AutoSize = true,
            AutoCheck = false,
            Margin = new Padding(4, 3, 4, 1)
        })
        {
        }

        public ToggleState ToggleState
        {
            get { return toggleState; }
            set
            {
                if (toggleState == value)
                {
                    return;
                }
                toggleState = value;
                ((RadioButton)HostControl).Checked = value == ToggleState.On;
                if (value == ToggleState.On && Parent != null)
                {
                    foreach (var sibling in Parent.Items)
                    {
                        var radio = sibling as RadRadioButtonElement;
                        if (radio != null && radio != this)
                        {
                            radio.ToggleState = ToggleState.Off;
                        }
                    }
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (Enabled)
            {
                ToggleState = ToggleState.On;
            }
            base.OnClick(e);
        }
    }

    /// <summary>A vertical line between strip buttons.</summary>
    public class RadToolStripSeparatorItem : RadItem
    {
        public RadToolStripSeparatorItem() : base(new Label
        {
            AutoSize = false,
            Size = new Size(2, 22),
            BorderStyle = BorderStyle.Fixed3D,
            Margin = new Padding(3, 2, 3, 2)
        })
        {
        }

        public override string Text { get; set; }
    }

    /// <summary>A text label in a strip.</summary>
    public class RadLabelElement : RadItem
    {
        public RadLabelElement() : base(new Label
        {
            AutoSize = true,
            Margin = new Padding(3, 4, 3, 3)
        })
        {
        }
    }

    /// <summary>A status bar along the bottom of a form.</summary>
    public class RadStatusStrip : FlowLayoutPanel, ISupportInitialize
    {
        public RadStatusStrip()
        {
            Dock = DockStyle.Bottom;
            Height = 24;
            WrapContents = false;
            BorderStyle = BorderStyle.FixedSingle;
            Items = new RadItemOwnerCollection(this);
        }

        public RadItemOwnerCollection Items { get; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>A horizontal menu bar of clickable items.</summary>
    public class RadMenu : FlowLayoutPanel, ISupportInitialize
    {
        public RadMenu()
        {
            Dock = DockStyle.Top;
            WrapContents = false;
            Items = new RadItemOwnerCollection(this);
        }

        public RadItemOwnerCollection Items { get; }

        public string ThemeName { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>A clickable item of a menu bar.</summary>
    public class RadMenuItem : RadButtonElement
    {
    }

    /// <summary>A separator of a menu bar.</summary>
    public class RadMenuSeparatorItem : RadToolStripSeparatorItem
    {
    }

    /// <summary>A form that takes a theme name.</summary>
    public class RadForm : Form
    {
        public RadForm()
        {
            RootElement = new RootRadElement();
        }

        public string ThemeName { get; set; }

        public RootRadElement RootElement { get; }
    }

    /// <summary>Tabbed pages; the selected page is shown.</summary>
    public class RadPageView : TabControl
    {
        public RadPageViewPage SelectedPage
        {
            get { return SelectedTab as RadPageViewPage; }
            set { SelectedTab = value; }
        }
    }

    /// <summary>One page of a page view.</summary>
    public class RadPageViewPage : TabPage
    {
    }

    /// <summary>A group box whose header text is its caption.</summary>
    public class RadGroupBox : GroupBox
    {
        public string HeaderText
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    /// <summary>
    /// A small notice window that pops up in the lower right corner of the screen and closes when
    /// clicked or after AutoCloseDelay seconds.
    /// </summary>
    public class RadDesktopAlert : Component
    {
        private Form popup;

        public RadDesktopAlert(IContainer container)
        {
            container.Add(this);
        }

        public string CaptionText { get; set; }

        public string ContentText { get; set; }

        private const int AutoCloseDelay = 10;

        public void Show()
        {
            Hide();
            var caption = new Label { Dock = DockStyle.Top, Height = 22, Text = CaptionText, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold), BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText, TextAlign = ContentAlignment.MiddleLeft };
            var content = new Label { Dock = DockStyle.Fill, Text = ContentText, Padding = new Padding(6) };
            popup = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                Size = new Size(330, 140),
                Text = CaptionText
            };
            popup.Controls.Add(content);
            popup.Controls.Add(caption);
            var area = Screen.PrimaryScreen.WorkingArea;
            popup.Location = new Point(area.Right - popup.Width - 8, area.Bottom - popup.Height - 8);
            content.Click += (sender, e) => Hide();
            var timer = new Timer { Interval = AutoCloseDelay * 1000 };
            timer.Tick += (sender, e) => { timer.Stop(); Hide(); };
            popup.FormClosed += (sender, e) => timer.Dispose();
            popup.Show();
            timer.Start();
        }

        private void Hide()
        {
            if (popup != null && !popup.IsDisposed)
            {
                popup.Close();
            }
            popup = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Hide();
            }
            base.Dispose(disposing);
        }
    }
}
