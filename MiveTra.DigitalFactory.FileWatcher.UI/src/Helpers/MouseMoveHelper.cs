/*
 * Finds the deepest visible control under the mouse pointer inside a form. The cursor's screen
 * position is first checked against the form's bounds and converted to client coordinates, then
 * FindControlAtPoint descends recursively through visible children.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Helpers
{
    public static class MouseMoveHelper
    {
        public static Control FindControlAtCursor(Form form)
        {
            Point pos = Cursor.Position;
            if (form != null && form.Bounds.Contains(pos))
                return FindControlAtPoint(form, form.PointToClient(pos));
            return null;
        }

        public static Control FindControlAtPoint(Control container, Point pos)
        {
            foreach (Control c in container.Controls.Cast<Control>().Where(control => control.Visible))
            {
                if (c.Bounds.Contains(pos))
                {
                    // The point is shifted by the child's Left and Top so it is relative to that
                    // child. For example, (50,40) inside a child at (30,10) becomes (20,30). If no
                    // grandchild contains the point, the child itself is returned.
                    return FindControlAtPoint(c, new Point(pos.X - c.Left, pos.Y - c.Top)) ?? c;
                }
            }
            return null;
        }
    }
}
