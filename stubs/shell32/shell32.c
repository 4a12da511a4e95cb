/*
 * Stand-in for the Windows shell (shell32.dll), which is not rebuilt here: only SHGetFileInfo, which the
 * Tools.csv editor calls for a program's icon. It answers with no icon, so the window runs without one.
 * Built as libshell32.so beside the program, where Mono looks for "shell32.dll".
 */
#include <stdint.h>
#include <string.h>

intptr_t SHGetFileInfo(const char *path, uint32_t attributes, void *info, uint32_t size, uint32_t flags)
{
	memset(info, 0, size);
	return 0;
}
