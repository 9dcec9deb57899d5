/*
 * Stand-in for AscendSMS.dll, the GSM modem's driver. The "modem" transmits at once: a message
 * sent goes as the line index|mobile|text into $STUBS_DATA/sms_out.txt, a number shorter than 11
 * digits is undeliverable and kept as the failed message, the SIM's service-centre number is
 * $STUBS_DATA/sms_sca.txt and received messages are the lines mobile|time|text of
 * $STUBS_DATA/sms_in.txt. Strings are UTF-8 bytes; buffers are 200 bytes from the caller.
 * Build: gcc -shared -fPIC -o AscendSMS.dll AscendSMS.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <pthread.h>

#define BUFSIZE 200
#define NPORTS 256
#define NOTOPEN (-8)

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int opened[NPORTS];
static char failed[4096];	/* the undeliverable message, "" when none */

static int isopen(int port)
{
	return port >= 0 && port < NPORTS && opened[port];
}

/* $STUBS_DATA/name (the current folder when STUBS_DATA is not set) */
static void datafile(char *path, size_t size, const char *name)
{
	const char *dir = getenv("STUBS_DATA");

	if (dir == NULL || *dir == '\0')
		dir = ".";
	snprintf(path, size, "%s/%s", dir, name);
}

/* NUL-terminated into a caller's buffer, at most 199 bytes, not splitting a UTF-8 character */
static void copyout(char *buf, const char *s, size_t n)
{
	if (buf == NULL)
		return;
	if (n > BUFSIZE - 1)
	{
		n = BUFSIZE - 1;
		while (n > 0 && ((unsigned char)s[n] & 0xC0) == 0x80)
			n--;
	}
	memcpy(buf, s, n);
	buf[n] = '\0';
}

/* the whole file, NUL-terminated, or NULL when it cannot be read; free it */
static char *readall(const char *path)
{
	FILE *f = fopen(path, "rb");
	char *buf = NULL;
	size_t n = 0, cap = 0, got;

	if (f == NULL)
		return NULL;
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
	return buf;
}

int OpenComm(int port)
{
	if (port < 0 || port >= NPORTS)
		return -6;	/* cannot open the COM port */
	pthread_mutex_lock(&lock);
	opened[port] = 1;
	pthread_mutex_unlock(&lock);
	return 0;
}

/* -1 (messages still queued) never happens: the stand-in's queue is always empty */
int CloseComm(int port)
{
	int r = NOTOPEN;

	pthread_mutex_lock(&lock);
	if (isopen(port))
	{
		opened[port] = 0;
		r = 0;
	}
	pthread_mutex_unlock(&lock);
	return r;
}

int ForceCloseComm(int port)
{
	return CloseComm(port);
}

int SendMsg(int port, const char *msg, const char *mobile, int index, int chinese)
{
	char path[4096];
	const char *s;
	size_t chars = 0, digits;
	FILE *f;
	int r = 0;

	if (msg == NULL)
		msg = "";
	if (mobile == NULL)
		mobile = "";
	for (s = mobile; isdigit((unsigned char)*s); s++)
		;
	digits = s - mobile;
	for (s = msg; *s != '\0'; s++)
		if (((unsigned char)*s & 0xC0) != 0x80)
			chars++;	/* a character starts here */
	pthread_mutex_lock(&lock);
	if (!isopen(port))
		r = NOTOPEN;
	else if (digits == 0 || mobile[digits] != '\0')
		r = -3;
	else if (chars > (chinese ? 70u : 160u))
		r = -2;
	else if (digits < 11)
		snprintf(failed, sizeof(failed), "%d|%s|%s", index, mobile, msg);
	else
	{
		datafile(path, sizeof(path), "sms_out.txt");
		f = fopen(path, "ab");
		if (f != NULL)
		{
			fprintf(f, "%d|%s|%s\n", index, mobile, msg);
			fclose(f);
		}
		else
			snprintf(failed, sizeof(failed), "%d|%s|%s", index, mobile, msg);
	}
	pthread_mutex_unlock(&lock);
	return r;
}

/* the failed message, handed over once */
int GetFailedMsg(int port, char *buf)
{
	int r = 0;

	pthread_mutex_lock(&lock);
	copyout(buf, "", 0);
	if (isopen(port) && failed[0] != '\0')
	{
		copyout(buf, failed, strlen(failed));
		failed[0] = '\0';
		r = 1;
	}
	pthread_mutex_unlock(&lock);
	return r;
}

int GetUnSendCount(int port)
{
	int r;

	pthread_mutex_lock(&lock);
	r = isopen(port) ? 0 : NOTOPEN;
	pthread_mutex_unlock(&lock);
	return r;
}

int GetSCA(int port, char *buf)
{
	char path[4096];
	char *text, *b, *e;
	int r = 0;

	copyout(buf, "", 0);
	pthread_mutex_lock(&lock);
	datafile(path, sizeof(path), "sms_sca.txt");
	text = isopen(port) ? readall(path) : NULL;
	pthread_mutex_unlock(&lock);
	if (text == NULL)
		return 0;
	for (b = text; *b != '\0' && *b != '\n' && isspace((unsigned char)*b); b++)
		;
	for (e = b; *e != '\0' && *e != '\n'; e++)
		;
	while (e > b && isspace((unsigned char)e[-1]))
		e--;
	if (e > b)
	{
		copyout(buf, b, e - b);
		r = 1;
	}
	free(text);
	return r;
}

int SetSCA(int port, const char *sca)
{
	char path[4096];
	FILE *f;
	int r = 0;

	pthread_mutex_lock(&lock);
	datafile(path, sizeof(path), "sms_sca.txt");
	if (isopen(port) && (f = fopen(path, "wb")) != NULL)
	{
		fprintf(f, "%s\n", sca != NULL ? sca : "");
		r = fclose(f) == 0;
	}
	pthread_mutex_unlock(&lock);
	return r;
}

/* takes the first line mobile|time|text of sms_in.txt (blank lines are dropped) */
int GetNewMsg(int port, char *buf)
{
	char path[4096];
	char *text = NULL, *b, *e, *rest;
	FILE *f;
	int r = 0;

	copyout(buf, "", 0);
	pthread_mutex_lock(&lock);
	datafile(path, sizeof(path), "sms_in.txt");
	if (isopen(port))
		text = readall(path);
	if (text != NULL)
	{
		for (b = text; *b == '\r' || *b == '\n'; b++)
			;
		if (*b != '\0')
		{
			rest = strchr(b, '\n');
			rest = rest != NULL ? rest + 1 : b + strlen(b);
			for (e = rest; e > b && (e[-1] == '\n' || e[-1] == '\r'); e--)
				;
			copyout(buf, b, e - b);
			f = fopen(path, "wb");
			if (f != NULL)
			{
				fputs(rest, f);
				fclose(f);
			}
			r = 1;
		}
		free(text);
	}
	pthread_mutex_unlock(&lock);
	return r;
}
