/*
 * A TextBox that hides its caret each time it gains focus, by calling the user32 HideCaret
 * function on its window handle.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace NetConnectTest
{
class LogTextBox: TextBox
{
        [DllImport("user32.dll")]
    private static extern bool HideCaret(IntPtr hWnd);
    protected override void OnGotFocus(System.EventArgs e)
    {
        base.OnGotFocus(e);
        HideCaret(this.Handle);
    }
}

}
