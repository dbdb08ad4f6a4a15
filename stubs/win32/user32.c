/* Stand-in for the Windows API library user32.dll, for running under Mono on Linux.
 * Only the entry points that the programs' jobs reach and that Mono does not answer itself
 * (Mono answers SetWindowPos and SendMessage). There are no Windows windows here:
 * GetForegroundWindow answers the form that has the keyboard and GetAsyncKeyState the state of
 * the keys and mouse buttons, both read from the X display; the other window queries answer
 * "no such window" (0), window commands answer success. Built into libuser32.so by win32.csproj
 * (links libX11). */
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>

/* Common.Common, ElroLor.Common and WebAutomationReferences.Globals: whether the left (0x01) or
 * right (0x02) mouse button, Shift (0x10), Ctrl (0x11) or Esc (0x1B) is down now; 0x8000 when it
 * is, as Windows answers, else 0. */
int GetAsyncKeyState(int vKey)
{
	static Display *display;
	KeySym keys[2];
	KeyCode code;
	char keymap[32];
	Window root, child;
	unsigned int mask;
	int x, y, i;

	if (!display && !(display = XOpenDisplay(NULL)))
		return 0;
	switch (vKey)
	{
	case 0x01:
	case 0x02:
		XQueryPointer(display, DefaultRootWindow(display), &root, &child, &x, &y, &x, &y, &mask);
		return (mask & (vKey == 0x01 ? Button1Mask : Button3Mask)) ? 0x8000 : 0;
	case 0x10: keys[0] = XK_Shift_L; keys[1] = XK_Shift_R; break;
	case 0x11: keys[0] = XK_Control_L; keys[1] = XK_Control_R; break;
	case 0x1B: keys[0] = keys[1] = XK_Escape; break;
	default: return 0;
	}
	XQueryKeymap(display, keymap);
	for (i = 0; i < 2; i++)
		if ((code = XKeysymToKeycode(display, keys[i])) && (keymap[code / 8] & (1 << (code % 8))))
			return 0x8000;
	return 0;
}

/* ActiveWindow.ActiveWindow.FormHandle: the form that has the keyboard. X gives the focus to a
 * form's top-level window (the one with WM hints); the handle Mono hands out for the form is that
 * window's only child, its client area. Without a window manager the focus follows the pointer. */
void *GetForegroundWindow(void)
{
	static Display *display;
	Window w, root, parent, *children;
	unsigned int n, mask;
	int revert, x, y;
	XWMHints *hints;

	if (!display && !(display = XOpenDisplay(NULL)))
		return 0;
	XGetInputFocus(display, &w, &revert);
	if (w == PointerRoot)
		XQueryPointer(display, DefaultRootWindow(display), &root, &w, &x, &y, &x, &y, &mask);
	for (; w != None; w = parent)
	{
		if (!XQueryTree(display, w, &root, &parent, &children, &n))
			return 0;
		if ((hints = XGetWMHints(display, w)))
		{
			XFree(hints);
			w = n ? children[0] : None;
			XFree(children);
			return (void *)w;
		}
		if (children)
			XFree(children);
	}
	return 0;
}

/* SetFormUtil.SetToRestore (ShowWindowAsync) and SetFormUtil.SetFocus (SetForegroundWindow). */
intptr_t ShowWindowAsync(void *hWnd, int nCmdShow) { (void)hWnd; (void)nCmdShow; return 1; }
intptr_t SetForegroundWindow(void *hWnd) { (void)hWnd; return 1; }

/* Win32Api.FindWindow / FindWindowEx (the update manager's single-instance check, BrowserMgr). */
void *FindWindow(const char *lpClassName, const char *lpWindowName) { (void)lpClassName; (void)lpWindowName; return 0; }
void *FindWindowExA(void *hwndParent, void *hwndChildAfter, const char *szClass, const char *szWindow)
{ (void)hwndParent; (void)hwndChildAfter; (void)szClass; (void)szWindow; return 0; }

/* Win32Api.IsWindowVisible (BrowserMgr.EnsureBrowserIsLoaded) and GetTopWindow (ReportViewer). */
int IsWindowVisible(void *hWnd) { (void)hWnd; return 0; }
void *GetTopWindow(void *hWnd) { (void)hWnd; return 0; }

/* Win32Api.PostMessage (SetFormUtil.CloseWindow, BrowserMgr.CloseBrowser). */
int PostMessage(void *hWnd, uint32_t Msg, void *wParam, void *lParam) { (void)hWnd; (void)Msg; (void)wParam; (void)lParam; return 1; }
