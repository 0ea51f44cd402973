/* Stand-in for the three advapi32 registry calls that AddInWizard makes, reading a registry
   kept as folders: $REGISTRY_DIR/<root key>/<sub\key>/@ holds a key's default value. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static const char *roots[] = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE" };

int RegOpenKeyEx(uintptr_t hKey, const char *subKey, int ulOptions, int samDesired, uintptr_t *hkResult)
{
	const char *registry = getenv("REGISTRY_DIR") ? getenv("REGISTRY_DIR") : "";
	char *path, *c;
	struct stat info;

	*hkResult = 0;
	path = malloc(strlen(registry) + strlen(subKey) + 24);
	sprintf(path, "%s/%s/%s", registry, roots[hKey - 0x80000000u], subKey);
	for (c = path + strlen(registry); *c; c++)
		if (*c == '\\')
			*c = '/';
	if (stat(path, &info) != 0 || !S_ISDIR(info.st_mode))
	{
		free(path);
		return 2;
	}
	/* the handle is the path of the key's default value */
	*hkResult = (uintptr_t)strcat(path, "/@");
	return 0;
}

int RegQueryValueEx(uintptr_t hKey, const uint16_t *valueName, int reserved, uint32_t *type, char *data, uint32_t *cbData)
{
	char *text, *wide, *in, *out;
	size_t inLeft, outLeft, size;
	struct stat info;
	FILE *file;
	iconv_t utf16;
	int status = 0;

	if (hKey == 0)
		return 6;
	file = fopen((char *)hKey, "rb");
	if (file == NULL)
		return 2;
	fstat(fileno(file), &info);
	in = text = malloc(info.st_size);
	inLeft = fread(text, 1, info.st_size, file);
	fclose(file);
	outLeft = 2 * inLeft;
	out = wide = malloc(outLeft + 2);
	utf16 = iconv_open("UTF-16LE", "UTF-8");
	iconv(utf16, &in, &inLeft, &out, &outLeft);
	iconv_close(utf16);
	*out++ = 0;
	*out++ = 0;
	size = out - wide;
	*type = 1;
	if (size > *cbData)
		status = 234;
	else
		memcpy(data, wide, size);
	*cbData = size;
	free(text);
	free(wide);
	return status;
}

int RegCloseKey(uintptr_t hKey)
{
	free((char *)hKey);
	return 0;
}
