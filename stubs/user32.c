/* Stand-in for Windows' user32.dll under Mono, built into libuser32.so beside the exe.
   Only HideCaret is reached there (from LogTextBox); Mono draws its own caret, so it just reports success. */

int HideCaret(void *hWnd)
{
    return 1;
}
