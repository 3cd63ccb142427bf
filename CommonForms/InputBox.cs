using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonForms
{
    /// <summary>
    /// Small modal prompts. A ref result is changed only when the user confirms.
    /// </summary>
    public static class InputBox
    {
        /// <summary>Text entry prefilled with value; result gets the text on OK.</summary>
        public static DialogResult Show(string title, string prompt, string value, ref string result)
        {
            TextBox tb = new TextBox();
            tb.Text = value;
            DialogResult dr = ShowDialog(title, prompt, tb, DialogResult.OK, DialogResult.Cancel);
            if (dr == DialogResult.OK)
                result = tb.Text;
            return dr;
        }

        /// <summary>Drop-down list of choices; result gets the chosen one on OK.</summary>
        public static DialogResult Show(string title, string prompt, string[] choices, ref string result)
        {
            ComboBox cb = new ComboBox();
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Items.AddRange(choices);
            if (choices.Length > 0)
                cb.SelectedIndex = 0;
            DialogResult dr = ShowDialog(title, prompt, cb, DialogResult.OK, DialogResult.Cancel);
            if (dr == DialogResult.OK && cb.SelectedItem != null)
                result = (string)cb.SelectedItem;
            return dr;
        }

        /// <summary>Yes/No question with no close box; result is true for Yes.</summary>
        public static DialogResult Show(string title, string prompt, ref bool result)
        {
            DialogResult dr = ShowDialog(title, prompt, null, DialogResult.Yes, DialogResult.No);
            if (dr == DialogResult.Yes)
                result = true;
            else if (dr == DialogResult.No)
                result = false;
            return dr;
        }

        /// <summary>
        /// Number entry prefilled with value. Text that is not a number returns Cancel; result is 0
        /// unless OK is returned.
        /// </summary>
        public static DialogResult Show(string title, string prompt, string value, out float result)
        {
            string text = null;
            result = 0;
            DialogResult dr = Show(title, prompt, value, ref text);
            if (dr == DialogResult.OK && !float.TryParse(text, out result))
                dr = DialogResult.Cancel;
            return dr;
        }

        /// <summary>
        /// Builds and shows the dialog: the prompt, then input (if any), then the two buttons.
        /// </summary>
        private static DialogResult ShowDialog(string title, string prompt, Control input,
            DialogResult accept, DialogResult cancel)
        {
            using (Form form = new Form())
            {
                Label lbl = new Label();
                lbl.Text = prompt;
                lbl.Location = new Point(12, 12);
                lbl.Size = new Size(310, TextRenderer.MeasureText(prompt, lbl.Font, new Size(310, 0),
                    TextFormatFlags.WordBreak).Height);
                form.Controls.Add(lbl);

                int y = lbl.Bottom + 10;
                if (input != null)
                {
                    input.Location = new Point(12, y);
                    input.Width = 310;
                    form.Controls.Add(input);
                    y = input.Bottom + 10;
                }

                Button bAccept = new Button();
                bAccept.Text = accept.ToString();
                bAccept.DialogResult = accept;
                bAccept.Location = new Point(166, y);
                Button bCancel = new Button();
                bCancel.Text = cancel.ToString();
                bCancel.DialogResult = cancel;
                bCancel.Location = new Point(247, y);
                form.Controls.Add(bAccept);
                form.Controls.Add(bCancel);

                form.Text = title;
                form.ClientSize = new Size(334, bCancel.Bottom + 12);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                // A Yes/No question can only be left by answering it.
                form.ControlBox = input != null;
                form.AcceptButton = bAccept;
                form.CancelButton = bCancel;
                return form.ShowDialog();
            }
        }
    }
}
