// Stand-in for the commercial Telerik WinForms control suite (Telerik.WinControls): a small working
// replacement built on Windows Forms, with only the members this program uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    /// <summary>
    /// An element of a strip or menu. Each item shows through one Windows Forms control that the
    /// owner lays out; items that hold other items lay those out in their own control.
    /// </summary>
    public class RadItem : Component
    {
        private readonly Control control;
        private bool visible = true;
        private bool enabled = true;
        private RadItemOwnerCollection items;

        protected RadItem(Control control)
        {
            this.control = control;
            control.Click += (sender, e) => OnClick(e);
        }

        /// <summary>Raised when the item is clicked.</summary>
        public event EventHandler Click;

        /// <summary>The control that shows this item.</summary>
        internal Control HostControl
        {
            get { return control; }
        }

        /// <summary>The item whose Items collection holds this item, if any.</summary>
        internal RadItem Parent { get; set; }

        public string Name { get; set; }

        public string Class { get; set; }

        public virtual string Text
        {
            get { return control.Text; }
            set { control.Text = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                control.Enabled = value;
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                control.Visible = value;
            }
        }

        /// <summary>Child items, laid out left to right in this item's control.</summary>
        public RadItemOwnerCollection Items
        {
            get
            {
                if (items == null)
                {
                    items = new RadItemOwnerCollection(control, this);
                }
                return items;
            }
        }

        protected virtual void OnClick(EventArgs e)
        {
            if (enabled)
            {
                Click?.Invoke(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                control.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Items of a strip, menu or group; adding an item places its control in the owner's control.
    /// </summary>
    public class RadItemOwnerCollection : Collection<RadItem>
    {
        private readonly Control host;
        private readonly RadItem owner;

        internal RadItemOwnerCollection(Control host) : this(host, null)
        {
        }

        internal RadItemOwnerCollection(Control host, RadItem owner)
        {
            this.host = host;
            this.owner = owner;
        }

        public void AddRange(params RadItem[] newItems)
        {
            foreach (var item in newItems)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, RadItem item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
            host.Controls.Add(item.HostControl);
            host.Controls.SetChildIndex(item.HostControl, index);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            host.Controls.Remove(item.HostControl);
            item.Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                host.Controls.Remove(item.HostControl);
                item.Parent = null;
            }
            base.ClearItems();
        }
    }

    /// <summary>An item that shows a given Windows Forms control inside a strip.</summary>
    public class RadHostItem : RadItem
    {
        public RadHostItem(Control hostedControl) : base(hostedControl)
        {
        }
    }

    /// <summary>The root element of a themed form.</summary>
    public class RootRadElement
    {
        public bool ApplyShapeToControl { get; set; }
    }
}

namespace Telerik.WinControls.Enumerations
{
    /// <summary>The state of a toggle or radio element.</summary>
    public enum ToggleState
    {
        Off = 0,
        On = 1
    }
}

namespace Telerik.WinControls.Themes
{
    /// <summary>A theme component; the stand-in draws every control plainly.</summary>
    public class AquaTheme : Component
    {
    }
}
