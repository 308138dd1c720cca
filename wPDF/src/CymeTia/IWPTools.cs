/*
 * Supplies design-time and binary-building helpers. Debug.ShowMessage has an empty body, so calls
 * to it do nothing. EnumFlagsEd is a property-grid editor that drops down a checked list of an
 * enum property's non-zero members, shows each member's hint while the mouse is over it, and turns
 * the checked members back into an enum value once the drop-down closes. StructCreator is a
 * MemoryStream that appends primitive values and strings as raw bytes and hands back an array
 * trimmed to the bytes written.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CymeTia
{
  //-------------------------------------------

  using System.Drawing.Design;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;
  using System.Drawing;
  using System.ComponentModel;
  using System.Reflection;

  //------------------------------------------

  using System.IO;

  internal class Debug
  {
     public static void ShowMessage(string Text)
     {       
     }
  }

  //-------------------------------------------

  class EnumFlagsEd : UITypeEditor 
  {
    /// <summary>
    /// Fetched from the provider on each EditValue call and used to host the drop-down panel.
    /// </summary>
    private IWindowsFormsEditorService edSvc = null;

    private Panel listpanel;
    private CheckedListBox checklist;
    private Label description;
    private string org_description = "";

    /// <summary>
    /// One instance is shared by every CheckItem of a drop-down and holds the value of the item
    /// under the mouse, with 0 meaning none, so each item can tell whether it is the hovered one.
    /// </summary>
    private class CheckParent
    {
      internal int sel_value;
    }

    private class CheckItem
    {
        private EnumFlagsEd.CheckParent parent;
        internal string str;
        internal string hint;
        internal int value;

        public CheckItem(EnumFlagsEd.CheckParent parent, string str, int value, string hint)
        {
          this.parent = parent;
          this.str = str;
          this.hint = hint;
          this.value = value;
        }

        /// <summary>
        /// The list shows items by their ToString text; for example, with sel_value 4 the item
        /// whose value is 4 reads "Name &lt;--".
        /// </summary>
        public override string ToString()
        {
            if (parent.sel_value == value)
              return str + " <--";
            else
              return str;
        }
    }

    private CheckParent allparent;

    /// <summary>
    /// The list fills all but the bottom 50 pixels and the label takes the bottom 49. For the
    /// initial 248x248 panel the list is 246x198 at (1,1) and the label starts at y 200. The
    /// label's x of -1 lets its border overlap the panel's border.
    /// </summary>
    private void listpanel_OnSizeChanged(object sender, EventArgs e)
    {
      checklist.SetBounds(1, 1, listpanel.Width - 2, listpanel.Height - 50);
      description.SetBounds(-1, listpanel.Height - 48, listpanel.Width, 49);
    }

    /// <summary>
    /// IndexFromPoint gives -1 off the items, which maps to 0 (no item); the hint text is then left
    /// as it was. SelectedIndex is only reset when the hovered value changes, not on every mouse
    /// move.
    /// </summary>
    private void checklist_OnMouseMoved(object sender, MouseEventArgs e)
    {
      int index = checklist.IndexFromPoint(e.X, e.Y);
      int new_sel;
      if (index >= 0)
      {
        new_sel = ((CheckItem)checklist.Items[index]).value;
        description.Text = ((CheckItem)checklist.Items[index]).hint;
      }
      else 
        new_sel = 0;

      if (allparent.sel_value != new_sel) 
      {
        allparent.sel_value = new_sel;
        checklist.SelectedIndex = index;
      }
    }

    /// <summary>
    /// Restores the general text and clears the hover marker and selection when the pointer leaves
    /// the list.
    /// </summary>
    private void checklist_OnMouseLeave(object sender, EventArgs e)
    {
      description.Text = org_description;
      if (allparent.sel_value!=0) 
      {
        allparent.sel_value = 0;
        checklist.SelectedIndex = -1;
      }
    }


    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    /// <summary>
    /// Returns the incoming value unchanged when the context, instance or provider is missing or no
    /// editor service is offered.
    /// </summary>
    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      if (context != null &&
          context.Instance != null &&
          provider != null)
      {
        edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

        if (edSvc != null)
        {	
          int i_val;
          int count;
          
          allparent = new CheckParent();

          listpanel = new System.Windows.Forms.Panel();
          checklist = new System.Windows.Forms.CheckedListBox();
          description = new System.Windows.Forms.Label();

          //
          // listpanel
          //
          listpanel.SuspendLayout();        
          listpanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
          listpanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                                      this.description,
                                      this.checklist});
          listpanel.Size = new System.Drawing.Size(248, 248);
          listpanel.SizeChanged += new System.EventHandler(this.listpanel_OnSizeChanged);

          //
          // checklist
          //
          checklist.BorderStyle = System.Windows.Forms.BorderStyle.None;
          checklist.CheckOnClick = true;
          checklist.MouseMove +=    new System.Windows.Forms.MouseEventHandler(this.checklist_OnMouseMoved);
          checklist.MouseLeave +=   new System.EventHandler(this.checklist_OnMouseLeave);

          //
          // description
          //
          description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
          description.BackColor = System.Drawing.SystemColors.Control;
          description.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
          description.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

          // Called directly so the children get their bounds before any real size change; the
          // handler ignores both arguments, so null is fine.
          listpanel_OnSizeChanged(listpanel, null);
          listpanel.ResumeLayout(false);

          //
          // fill checklist
          //

          count = 1;
          foreach (string et in Enum.GetNames(context.PropertyDescriptor.PropertyType))
          {
              object loc_etobj = Enum.Parse(context.PropertyDescriptor.PropertyType, et);
              // Converts the member to its numeric value; members worth 0 are skipped because they
              // have no bit to check.
              int loc_i = (int)Convert.ChangeType(loc_etobj, typeof(int));
              if (loc_i==0)
                continue;

              count++;

              FieldInfo localfi = context.PropertyDescriptor.PropertyType.GetField(et);
              DescriptionAttribute[] attributes = (DescriptionAttribute[])localfi.GetCustomAttributes(typeof(DescriptionAttribute), false);
              // The hint is the member's DescriptionAttribute text, or its name when it has none.
              string description = (attributes.Length > 0) ? attributes[0].Description : et;

              i_val = (int)Convert.ChangeType(value, typeof(int));
              CheckItem newcheck = new CheckItem(allparent, et, loc_i, description);
              // A member is checked when it shares any bit with the current value, e.g. a current
              // value of 6 checks the member 2.
              checklist.Items.Add(newcheck, ((i_val & loc_i) > 0) ? true : false);
          }

          if (count > 10)
            count = 10;
          // With a 13-pixel font and three non-zero members, count is 4 and the panel is 50 + 52 =
          // 102 pixels high; more than nine members keep the height at ten rows.
          listpanel.Height = 50+checklist.Font.Height*count;

         org_description = "now editing flags\n"+context.PropertyDescriptor.PropertyType.ToString();
         description.Text = org_description;

          // DropDownControl returns only after the drop-down closes, so the checked items read
          // below are the user's final choice.
          edSvc.DropDownControl(listpanel);
          
         // The new value is the bitwise OR of the checked members' values.
         i_val = 0;
          foreach (CheckItem et in checklist.CheckedItems)
            i_val|=et.value;

          // Enum.ToObject accepts any combination, including ones with no named member; checking 1
          // and 4 yields 5.
          return Enum.ToObject(context.PropertyDescriptor.PropertyType, i_val);
        }
      }
      return value;
    }
  }

  //------------------------------------------

  class StructCreator : MemoryStream
  {
    /// <summary>
    ///  Returns a byte array which fullfil the exact memory needed.
    /// </summary>
    /// <returns></returns>
    public byte[] GetBytes()
    {
      // GetBuffer returns the whole internal buffer, which can be longer than the data, so only
      // Length bytes are copied out.
      int Length = (int)this.Length;
      Array loc = Array.CreateInstance(Type.GetType("System.Byte"), Length);
      Array.Copy(this.GetBuffer(), loc, Length);
      return loc as byte[];
    }

    /// <summary>
    /// Basic elements.
    /// </summary>
    /// <param name="Data"></param>
    /// <returns>Bytes added. Caution: Alignment!</returns>
    public int Append(bool Data)
    {
      // Each Append writes BitConverter's bytes in the machine's byte order with no padding and
      // returns their count: 1 for bool, 2 for char, 8 for double, and so on.
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    public int Append(char Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }
    
    public int Append(double Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    public int Append(short Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    public int Append(int Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    public int Append(long Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    //---------------------------------------------
    public int Append(float Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }
    
    public int Append(ushort Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    public int Append(uint Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    public int Append(ulong Data)
    {
      byte[] loc = BitConverter.GetBytes(Data);
      Write(loc, 0, loc.Length);
      return loc.Length;
    }

    /// <summary>
    /// ASCIIEncoding writes one byte per character and replaces characters outside ASCII with '?'.
    /// No length or terminator is written, and null writes nothing and returns 0.
    /// </summary>
    public int Append(String Data)
    {
      if (Data != null)
      {
        byte[] loc;
        // Not secure for UTF8 for example !!!
        System.Text.ASCIIEncoding ac = new System.Text.ASCIIEncoding();
            loc = ac.GetBytes(Data);
        Write(loc, 0, loc.Length);
        return loc.Length;
      }
      else
        return 0;
    }

    // Saved always as 16 bit UniCode

    public int AppendW(String Data)
    {
      if (Data != null)
      {
        int i = 0;
        // Each character goes through Append(char), so it takes two bytes, e.g. "AB" adds 4 bytes;
        // no terminator is added.
        for (int n = 0; n < Data.Length; n++)
          i+=Append((Char)Data[n]);
        return i;
      }
      else
        return 0;
    }

  }
}
