/* Stand-in for the host OS calls the program makes on Windows: user32, shell32, kernel32 and rasapi32. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

/* user32: no native windows to send messages to or show */
intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, void *lparam) { return 0; }
int ShowWindow(void *hwnd, int cmd) { return 0; }

/* shell32: no shell icons; an opened document is only logged */
void *SHGetFileInfo(const char *path, unsigned attr, void *info, unsigned size, unsigned flags) { return 0; }
void ShellExecute(int hwnd, const char *op, const char *file, const char *params, const char *dir, int show)
{
	fprintf(stderr, "ShellExecute: %s %s\n", op ? op : "", file ? file : "");
}

/* kernel32 */
void *CreateMutex(void *attr, int owner, const char *name) { static intptr_t h; return (void *)++h; }

/* rasapi32: no phonebook entries; a dial connects at once and the session goes on over TCP */
typedef uint16_t wchr;
#pragma pack(push, 4)
typedef struct { int size, state, error; wchr type[17], name[129], phone[129]; } RASCONNSTATUS;
typedef struct { int size; wchr entry[257], phone[129], callback[129], user[257], passw[257], domain[16]; int sub; void *cbid; } RASDIALPARAMS;
#pragma pack(pop)
enum { ERROR_INVALID_HANDLE = 6, RASCS_Connected = 0x2000 };
static intptr_t active, last;
static RASDIALPARAMS dialed;

static void wset(wchr *d, const char *s, int n) { while (--n && *s) *d++ = (unsigned char)*s++; *d = 0; }

unsigned RasEnumEntries(void *reserved, void *book, void *entries, int *cb, int *count) { *count = 0; return 0; }
int RasGetEntryDialParams(const wchr *book, RASDIALPARAMS *p, int *passw) { *passw = 0; return 0; }

int RasDial(void *ext, const wchr *book, RASDIALPARAMS *p, int type, void *notifier, intptr_t *conn)
{
	if (p) dialed = *p;
	*conn = active = ++last;
	return 0;
}

int RasGetConnectStatus(intptr_t conn, RASCONNSTATUS *st)
{
	if (!conn || conn != active) return ERROR_INVALID_HANDLE;
	st->state = RASCS_Connected; st->error = 0;
	wset(st->type, "modem", 17);
	memcpy(st->name, dialed.entry, sizeof st->name - 2); st->name[128] = 0;
	memcpy(st->phone, dialed.phone, sizeof st->phone);
	return 0;
}

int RasHangUp(intptr_t conn)
{
	if (!conn || conn != active) return ERROR_INVALID_HANDLE;
	active = 0;
	return 0;
}

int RasGetErrorString(int err, wchr *buf, int size)
{
	char s[64];
	snprintf(s, sizeof s, "RAS error %d", err);
	wset(buf, s, size);
	return 0;
}
