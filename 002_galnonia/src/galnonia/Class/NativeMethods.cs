/*
 * Declares the user32 calls to post a window message and to register a named message. WM_SHOWME
 * holds the id registered for "WM_SHOWME" when the class is first used.
 */
using System.Runtime.InteropServices;

namespace galnonia.Class 
{
  class NativeMethods
  {
    public const int HWND_BROADCAST = 0xffff;

    [DllImport("user32")]public static extern bool PostMessage(System.IntPtr hwnd, int msg, System.IntPtr wparam, System.IntPtr lparam);   
    [DllImport("user32")]public static extern int RegisterWindowMessage(string message);
    public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME");  
  }
}
