/*
 * Stand-in for the Windows API kernel32.dll, built as libkernel32.so so that Mono finds it for
 * [DllImport("kernel32")]. Only what the program calls: GetVersionEx (from uname),
 * GetComputerName (gethostname) and GetPrivateProfileString / WritePrivateProfileString (a real
 * INI file; every '\' in its path becomes '/'). Strings are UTF-8 char*, as Mono marshals them.
 * Build: gcc -shared -fPIC -o libkernel32.so kernel32.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <unistd.h>
#include <sys/utsname.h>

/* OSVERSIONINFO (ANSI) as Windows lays it out */
typedef struct
{
	unsigned int dwOSVersionInfoSize;
	unsigned int dwMajorVersion;
	unsigned int dwMinorVersion;
	unsigned int dwBuildNumber;
	unsigned int dwPlatformId;
	char szCSDVersion[128];
} OSVERSIONINFO;

int GetVersionEx(void *p)
{
	OSVERSIONINFO *osvi = p;
	struct utsname u;
	unsigned int v[3] = { 0, 0, 0 };
	const char *s;
	char *end;
	int i;

	if (osvi == NULL || uname(&u) != 0)
		return 0;
	s = u.release;
	for (i = 0; i < 3 && isdigit((unsigned char)*s); i++)
	{
		v[i] = (unsigned int)strtoul(s, &end, 10);
		s = end;
		if (*s != '.')
			break;
		s++;
	}
	osvi->dwMajorVersion = v[0];
	osvi->dwMinorVersion = v[1];
	osvi->dwBuildNumber = v[2];
	osvi->dwPlatformId = 2;	/* VER_PLATFORM_WIN32_NT */
	snprintf(osvi->szCSDVersion, sizeof(osvi->szCSDVersion), "%.63s %.63s", u.sysname, u.release);
	return 1;
}

int GetComputerName(char *buf, int *size)
{
	char name[256];
	int len;

	if (buf == NULL || size == NULL || gethostname(name, sizeof(name)) != 0)
		return 0;
	name[sizeof(name) - 1] = '\0';
	len = (int)strlen(name);
	if (len + 1 > *size)
	{
		*size = len + 1;	/* as Windows: the size needed */
		return 0;
	}
	memcpy(buf, name, len + 1);
	*size = len;
	return 1;
}

/* the path with every '\' turned into '/'; free it */
static char *unixpath(const char *path)
{
	char *p, *s;

	if (path == NULL || *path == '\0')
		return NULL;
	p = strdup(path);
	for (s = p; p != NULL && *s != '\0'; s++)
		if (*s == '\\')
			*s = '/';
	return p;
}

/* the whole file, NUL-terminated (an empty text when it does not exist); free it */
static char *readall(const char *path, size_t *len)
{
	FILE *f = fopen(path, "rb");
	char *buf = NULL;
	size_t n = 0, cap = 0, got;

	*len = 0;
	if (f == NULL)
		return calloc(1, 1);
	do
	{
		if (cap - n < 4096)
		{
			cap = cap * 2 + 4096;
			buf = realloc(buf, cap + 1);
		}
		got = fread(buf + n, 1, cap - n, f);
		n += got;
	} while (got > 0);
	fclose(f);
	buf[n] = '\0';
	*len = n;
	return buf;
}

/* bounds [*b, *e) of s without blanks around it */
static void trim(const char *s, const char *end, const char **b, const char **e)
{
	while (s < end && isspace((unsigned char)*s))
		s++;
	while (end > s && isspace((unsigned char)end[-1]))
		end--;
	*b = s;
	*e = end;
}

static int sameword(const char *b, const char *e, const char *word)
{
	size_t n = strlen(word);

	return (size_t)(e - b) == n && strncasecmp(b, word, n) == 0;
}

/*
 * Walks the lines of an INI text. kind: 0 other, 1 section header (name in nb..ne),
 * 2 key line (key in nb..ne, value in vb..ve). Returns the end of the line (after its '\n').
 */
static const char *nextline(const char *s, int *kind, const char **nb, const char **ne,
	const char **vb, const char **ve)
{
	const char *eol = strchr(s, '\n');
	const char *end = eol != NULL ? eol + 1 : s + strlen(s);
	const char *b, *e, *q;

	trim(s, end, &b, &e);
	*kind = 0;
	if (b < e && *b == '[')
	{
		q = memchr(b, ']', e - b);
		trim(b + 1, q != NULL ? q : e, nb, ne);
		*kind = 1;
	}
	else if (b < e && *b != ';' && (q = memchr(b, '=', e - b)) != NULL)
	{
		trim(b, q, nb, ne);
		trim(q + 1, e, vb, ve);
		*kind = 2;
	}
	return end;
}

/* copies at most size-1 bytes, not splitting a UTF-8 character; returns the count */
static int copyout(char *ret, int size, const char *b, const char *e)
{
	int n = (int)(e - b);

	if (ret == NULL || size <= 0)
		return 0;
	if (n > size - 1)
	{
		n = size - 1;
		while (n > 0 && ((unsigned char)b[n] & 0xC0) == 0x80)
			n--;
	}
	memcpy(ret, b, n);
	ret[n] = '\0';
	return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *ret, int size, const char *path)
{
	char *p = unixpath(path), *text;
	const char *s, *nb, *ne, *vb, *ve;
	size_t len;
	int kind, insec = 0, n;

	if (def == NULL)
		def = "";
	trim(def, def + strlen(def), &vb, &ve);
	if (p == NULL || section == NULL || key == NULL)
	{
		free(p);
		return copyout(ret, size, def, ve);
	}
	text = readall(p, &len);
	free(p);
	for (s = text; *s != '\0'; )
	{
		s = nextline(s, &kind, &nb, &ne, &vb, &ve);
		if (kind == 1)
			insec = sameword(nb, ne, section);
		else if (kind == 2 && insec && sameword(nb, ne, key))
		{
			/* a value in matching quotes loses them, as on Windows */
			if (ve - vb >= 2 && (*vb == '"' || *vb == '\'') && ve[-1] == *vb)
			{
				vb++;
				ve--;
			}
			n = copyout(ret, size, vb, ve);
			free(text);
			return n;
		}
	}
	free(text);
	trim(def, def + strlen(def), &vb, &ve);
	return copyout(ret, size, def, ve);
}

/*
 * Sets key=val in [section], creating the file, the section or the key as needed and keeping
 * every other line. val NULL removes the key, key NULL removes the section.
 */
long WritePrivateProfileString(const char *section, const char *key, const char *val,
	const char *path)
{
	char *p = unixpath(path), *text;
	const char *s, *line, *nb, *ne, *vb, *ve, *nl;
	const char *cut = NULL, *resume = NULL, *insert = NULL;
	size_t len;
	int kind, insec = 0;
	FILE *f;

	if (p == NULL || section == NULL)
	{
		free(p);
		return 0;
	}
	text = readall(p, &len);
	nl = strstr(text, "\r\n") != NULL ? "\r\n" : "\n";
	for (s = text; *s != '\0'; )
	{
		line = s;
		s = nextline(s, &kind, &nb, &ne, &vb, &ve);
		if (kind == 1)
		{
			if (insec && key == NULL)
			{
				resume = line;
				break;
			}
			insec = sameword(nb, ne, section);
			if (insec)
			{
				if (key == NULL)
					cut = line;
				insert = s;
			}
		}
		else if (insec && key != NULL)
		{
			if (kind == 2 && sameword(nb, ne, key))
			{
				cut = line;
				resume = s;
				break;
			}
			trim(line, s, &vb, &ve);
			if (vb < ve)
				insert = s;	/* after the section's last line that is not blank */
		}
	}
	if (key == NULL && cut != NULL && resume == NULL)
		resume = text + len;
	if (cut == NULL && (val == NULL || key == NULL))
	{
		free(text);	/* nothing to remove */
		free(p);
		return 1;
	}
	f = fopen(p, "wb");
	free(p);
	if (f == NULL)
	{
		free(text);
		return 0;
	}
	if (cut != NULL)
	{
		fwrite(text, 1, cut - text, f);
		if (key != NULL && val != NULL)
			fprintf(f, "%s=%s%s", key, val, nl);
		fputs(resume, f);
	}
	else if (insert != NULL)
	{
		fwrite(text, 1, insert - text, f);
		if (insert > text && insert[-1] != '\n')
			fputs(nl, f);
		fprintf(f, "%s=%s%s", key, val, nl);
		fputs(insert, f);
	}
	else
	{
		fputs(text, f);
		if (len > 0 && text[len - 1] != '\n')
			fputs(nl, f);
		fprintf(f, "[%s]%s%s=%s%s", section, nl, key, val, nl);
	}
	free(text);
	return fclose(f) == 0 ? 1 : 0;
}
