/* Stand-in for the Windows API library shlwapi.dll, for running under Mono on Linux.
 * Only PathRelativePathTo, which Win32Api.GenerateRelativePath calls for scriptlet references.
 * It computes the relative path for real. Both '\' and '/' count as separators (the code
 * appends '\' to Linux paths); the answer uses the code's '\' separators.
 * Built into libshlwapi.so by win32.csproj. */
#include <string.h>

#define FILE_ATTRIBUTE_DIRECTORY 16
#define MAX_PATH 260

static int is_sep(char c) { return c == '\\' || c == '/'; }

/* Length of the path without its last component (PathRemoveFileSpec). */
static size_t remove_file_spec(const char *p)
{
	size_t n = strlen(p);
	while (n > 0 && !is_sep(p[n - 1])) n--;
	if (n > 1) n--;			/* drop the separator itself, but keep a lone root */
	return n;
}

int PathRelativePathTo(char *pszPath, const char *pszFrom, unsigned int dwAttrFrom, const char *pszTo, unsigned int dwAttrTo)
{
	size_t fromLen, toLen, i = 0, common = 0, j;
	char out[MAX_PATH * 2];

	if (!pszPath || !pszFrom || !pszTo) return 0;
	*pszPath = '\0';
	fromLen = (dwAttrFrom & FILE_ATTRIBUTE_DIRECTORY) ? strlen(pszFrom) : remove_file_spec(pszFrom);
	toLen = (dwAttrTo & FILE_ATTRIBUTE_DIRECTORY) ? strlen(pszTo) : remove_file_spec(pszTo);

	/* The common prefix, ending on a whole component. */
	for (;;) {
		int fromEnd = (i == fromLen || is_sep(pszFrom[i]));
		int toEnd = (i == toLen || is_sep(pszTo[i]));
		if (fromEnd && toEnd) {
			common = i;
			if (i == fromLen || i == toLen) break;
		} else if (fromEnd || toEnd || pszFrom[i] != pszTo[i])
			break;
		i++;
	}
	/* Paths without a common root (other drives, or a rooted and a relative one) have no relative path. */
	if (common == 0 && !(fromLen > 0 && toLen > 0 && is_sep(pszFrom[0]) && is_sep(pszTo[0])))
		return 0;

	/* One ".." for each component of pszFrom past the common prefix, else ".". */
	out[0] = '\0';
	j = common;
	while (j < fromLen && is_sep(pszFrom[j])) j++;
	if (j >= fromLen)
		strcpy(out, ".");
	while (j < fromLen) {
		while (j < fromLen && !is_sep(pszFrom[j])) j++;
		while (j < fromLen && is_sep(pszFrom[j])) j++;
		strcat(out, j < fromLen ? "..\\" : "..");
	}

	/* Then the rest of pszTo, with a leading separator. */
	if (common < toLen) {
		size_t n = strlen(out);
		if (!is_sep(pszTo[common])) out[n++] = '\\';
		for (j = common; j < toLen && n < sizeof(out) - 1; j++)
			out[n++] = is_sep(pszTo[j]) ? '\\' : pszTo[j];
		out[n] = '\0';
	}
	if (strlen(out) >= MAX_PATH) return 0;
	strcpy(pszPath, out);
	return 1;
}
