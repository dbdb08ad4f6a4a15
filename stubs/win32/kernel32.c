/* Stand-in for the Windows API library kernel32.dll, for running under Mono on Linux.
 * Only GetLongPathName, which Win32Api.GetFilesLongPathName calls when a script file is
 * dropped on the tester's window. Linux has no short (8.3) names, so the long name of an
 * existing path is the path itself; a missing path fails with 0 as on Windows.
 * Built into libkernel32.so by win32.csproj. */
#include <string.h>
#include <unistd.h>

int GetLongPathName(const char *lpszShortPath, char *lpszLongPath, int cchBuffer)
{
	int n;
	if (!lpszShortPath || access(lpszShortPath, F_OK) != 0) return 0;
	n = (int)strlen(lpszShortPath);
	if (n + 1 > cchBuffer) return n + 1;
	strcpy(lpszLongPath, lpszShortPath);
	return n;
}
