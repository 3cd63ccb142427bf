using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace scr1000_gui
{
  /// <summary>
  /// Help › About: title, version, copyright, company and description, all read from the
  /// program's assembly attributes.
  /// </summary>
  public class AboutBox : Form
  {
    public AboutBox()
    {
      Assembly asm = Assembly.GetExecutingAssembly();

      TableLayoutPanel table = new TableLayoutPanel();
      table.Dock = DockStyle.Fill;
      table.Padding = new Padding(9);
      table.ColumnCount = 1;
      table.RowCount = 6;
      // With the 260-pixel client height and 9-pixel padding, the Percent row gets 260 - 18 - 4×24
      // - 32 = 114 pixels for the description.
      for (int i = 0; i < 4; i++)
        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
      table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      table.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));

      table.Controls.Add(NewLabel(AssemblyTitle), 0, 0);
      // The version comes from the assembly name, not from an attribute, so it is always present.
      table.Controls.Add(NewLabel("Version " + asm.GetName().Version.ToString()), 0, 1);
      // The null-conditional read gives null text when the attribute is absent, instead of
      // throwing.
      table.Controls.Add(NewLabel(((AssemblyCopyrightAttribute)Attribute(typeof(AssemblyCopyrightAttribute)))?.Copyright), 0, 2);
      table.Controls.Add(NewLabel(((AssemblyCompanyAttribute)Attribute(typeof(AssemblyCompanyAttribute)))?.Company), 0, 3);

      TextBox txtDescription = new TextBox();
      txtDescription.Dock = DockStyle.Fill;
      txtDescription.Multiline = true;
      txtDescription.ReadOnly = true;
      txtDescription.ScrollBars = ScrollBars.Both;
      txtDescription.TabStop = false;
      txtDescription.Text = ((AssemblyDescriptionAttribute)Attribute(typeof(AssemblyDescriptionAttribute)))?.Description;
      table.Controls.Add(txtDescription, 0, 4);

      Button bOk = new Button();
      bOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      bOk.DialogResult = DialogResult.OK;
      bOk.Text = "&OK";
      table.Controls.Add(bOk, 0, 5);

      Controls.Add(table);
      // OK is both the accept and the cancel button, so Enter and Esc both close the dialog with
      // DialogResult.OK.
      AcceptButton = bOk;
      CancelButton = bOk;
      ClientSize = new Size(420, 260);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "About " + AssemblyTitle;
    }

    /// <summary>
    /// The assembly title, or the program's file name when the title is empty.
    /// </summary>
    public string AssemblyTitle
    {
      get
      {
        AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute(typeof(AssemblyTitleAttribute));
        // Both a missing title attribute and an empty one fall back. For example, a Location
        // ending in tool.exe gives "tool".
        if (title != null && title.Title.Length > 0)
          return title.Title;
        return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
      }
    }

    static object Attribute(Type type)
    {
      // Only attributes declared on this assembly are searched, and only the first match is used.
      // The result is null when there are none.
      object[] attrs = Assembly.GetExecutingAssembly().GetCustomAttributes(type, false);
      return attrs.Length > 0 ? attrs[0] : null;
    }

    static Label NewLabel(string text)
    {
      Label lbl = new Label();
      lbl.Dock = DockStyle.Fill;
      lbl.TextAlign = ContentAlignment.MiddleLeft;
      lbl.Text = text;
      return lbl;
    }
  }
}
